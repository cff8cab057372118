// Stand-in for the Flurry ads plugin's FlurryAdPlacement: where on screen an ad goes.
public enum FlurryAdPlacement
{
    BannerBottom,
    BannerTop,
    FullScreen
}
