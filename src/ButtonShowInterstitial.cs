/*
 * Button that sets its label on Start and shows an interstitial through the AdsManager singleton.
 */
using TalroDor.Ads;

public class ButtonShowInterstitial : ButtonBase
{
    private void Start()
    {
        SetText("Show Interstitial");
    }

    public override void OnClicked()
    {
        Singleton<AdsManager>.instance.ShowInterstitial();
    }
}
