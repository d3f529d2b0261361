/*
 * On start, copies the iOS coupon start day from the SceneWorldMap object's PSceneWorldMap and
 * shows the coupon entry button.
 */
using UnityEngine;

public class CheckCouponDate : MonoBehaviour
{
    [Header("NOT USED")]
    public GameObject enterCoupon;                  //!< 쿠폰입력버튼
    public string couponStartDay;                   //!< iOS 쿠폰입력 시작 날짜


    void Start()
    {
        couponStartDay = GameObject.Find("SceneWorldMap").GetComponent<PSceneWorldMap>().iOSCouponStartDay;
        enterCoupon.SetActive(true);
    }
}
