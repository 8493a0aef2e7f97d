// Stand-in for the ironSource ads SDK: the placement a rewarded video was earned in. No video is
// ever shown here, so none is ever reported.
public class IronSourcePlacement
{
}
