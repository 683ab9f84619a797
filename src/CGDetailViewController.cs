/*
 * Shows one unlocked CG at full size. The image fades in over half a second, and taps are ignored
 * until the fade ends. After that, each tap either swaps to the entry's second image or closes the
 * view by destroying it.
 */
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// CG詳細 - MonoBehaviour
/// </summary>
/// <remarks>CGをタップで消える</remarks>
public class CGDetailViewController : MyMonoBehaviour {

    /// @name UI部品
    /// @{
    [SerializeField]
    private GameObject img_detail;
    /// @}
    /// @name メンバ変数
    /// @{

    /// <summary>
    /// AppDelegate
    /// </summary>
    private AppDelegate appDelegate;

    /// <summary>
    /// タップ済みフラグ
    /// </summary>
    private bool subFlg;

    /// <summary>
    /// タップフラグ
    /// </summary>
    private bool tapFlg;
    /// <summary>
    /// CG情報
    /// </summary>
	public MSTCGlistBean bean;
    /// @}

	private void Awake()
    {
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        // The image starts fully transparent, so the fade in Start is what reveals it.
        img_detail.GetComponent<Image>().color = new Color(1, 1, 1, 0);
    }

    // Use this for initialization
    void Start ()
    {
        // Start reads bean, which the creator assigns right after Instantiate; Awake runs inside
        // Instantiate, so bean is not yet set there.
        string bgName = Model.BGDIR + "/" + bean.name + "@2x.jpg";
        appDelegate.get_image(bgName, img_detail.GetComponentInChildren<Image>());

        subFlg = false;
        tapFlg = false;

        LeanTween.value(gameObject, (float value) =>
        {

            img_detail.GetComponent<Image>().color = new Color(1, 1, 1, value);

        }, 0, 1.0f, 0.5f)
                
                .setOnComplete(
                () =>
                {
                    tapFlg = true;
                });




    }

    /// <summary>
    /// タップ時の処理
    /// </summary>
    public void touchesBegan()
    {
        if(!tapFlg)
        {
            return;
        }

        // An empty sub closes the view on the first tap; otherwise the first tap loads the sub
        // image and the second tap closes the view.
        if (bean.sub.Length==0 || subFlg)
        {
            Destroy(gameObject);
        }
        else
        {            subFlg = true;
            string subName = Model.BGDIR + "/" + bean.sub + "@2x.jpg";
            appDelegate.get_image(subName, img_detail.GetComponentInChildren<Image>());
        }	
	}
}
