/*
 * Two visibility states; Visible is zero and therefore the default value.
 */
namespace Caravan.Encounter
{
    public enum Visibility
	{
		Visible,
		Invisible,
	}

}
