/*
 * Button that sets its label on Start and destroys the banner through the AdsManager singleton.
 */
using TalroDor.Ads;

public class ButtonDestroyBanner : ButtonBase
{
    private void Start()
    {
        SetText("Destroy Banner");
    }

    public override void OnClicked()
    {
        Singleton<AdsManager>.instance.DestroyBanner();
    }
}
