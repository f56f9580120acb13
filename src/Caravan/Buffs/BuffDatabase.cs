namespace Caravan.Buffs
{
	using elbeRo;
	using elbeRo.Encounters;
	using elbeRo.GameSystem;
	using elbeRo.GameSystem.Variables;
	using elbeRo.Scripting;
	using elbeRo.UI;

	public class BuffDatabase : elbeRo.Database.AbstractDatabase<BuffSettings>
	{
	}
}
