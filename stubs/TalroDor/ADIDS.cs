// Stand-in for the ads plugin (TalroDor): the holder of the ad unit ids. No id is read here.
namespace TalroDor
{
	public class ADIDS
	{
	}
}
