// Stand-in for AdMob: no ad is fetched, and no banner is shown unless a caller sets one.
public class BannerView
{
	public bool visible = true;
	
	public void Hide()
	{
		visible = false;
	}
}

public static class Admob
{
	public static BannerView bannerView;
}
