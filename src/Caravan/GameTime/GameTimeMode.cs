/*
 * Speed modes for game time; Normal is zero and so the default.
 */
namespace Caravan.GameTime
{
	public enum GameTimeMode
	{
		Normal,
		Slow,
		Fast
	}
}
