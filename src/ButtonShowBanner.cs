/*
 * Button that sets its label on Start and shows the banner through the AdsManager singleton.
 */
using TalroDor.Ads;

public class ButtonShowBanner : ButtonBase
{
    private void Start()
    {
        SetText("Show Banner");
    }

    public override void OnClicked()
    {
        Singleton<AdsManager>.instance.ShowBanner();
    }
}
