using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// テーブルビューセル(チュートリアル) - MonoBehaviour
/// <see cref="TutorialListViewController" />
/// </summary>
///
public class Cell : MonoBehaviour
{
    /// @name UI部品
    /// @{
    [SerializeField]
    public GameObject title;
    /// @}

    /// <summary>
    /// セルクリック時のアクション
    /// </summary>
    public Action<int, int> action;
    public int index;
    //無し
    public int section;
    public void on_cell_click()
    {
        // Called without a null check, so action must be assigned before the cell can be clicked.
        action(section, index);
    }
}
