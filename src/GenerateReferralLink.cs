/*
 * Holds a referral link that stays empty until BuildLink puts the shared referral code into a
 * fixed link template. Start clears it, so a link built before Start is lost.
 */
using UnityEngine;

public class GenerateReferralLink : MonoBehaviour
{
    public string referralLink { get; set; }

    void Start()
    {
        referralLink = string.Empty;
    }

    public void BuildLink()
    {
        referralLink = string.Format("http://app.appsflyer.com/YOUR_APP_ID?pid=referral&af_sub1={0}&af_r=https://shop.example/product.php?product=3268", GameProperties.instance.referalCode);
    }
}
