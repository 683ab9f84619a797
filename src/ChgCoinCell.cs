using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// コイン交換セル - MonoBehaviour
/// </summary>
/// <remarks>タップで各コイン交換アクション起動</remarks>
/// <seealso cref="CafeChgCoinViewController"/>
/// <seealso cref="ChgCoinViewController"/>
public class ChgCoinCell : MonoBehaviour {
    /// @name UI部品
    /// @{
    [SerializeField]
    public GameObject label_desctipt;

    [SerializeField]
    public GameObject label_num;

    [SerializeField]
    public GameObject img_bg;
    /// @}
    /// <summary>
    /// セルクリック時のAction
    /// </summary>
    public Action<int, int> action;
    
    //無し
    public int index;
    public int section;

    /// <summary>
    /// セルクリック時の処理
    /// </summary>
    public void on_click_cell()
    {
        if(action != null)
        {
            // Unassigned cells ignore clicks; section and index are passed back as set by the
            // owner.
            action(section, index);
        }
    }
}
