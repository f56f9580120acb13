/// <summary>
/// Namespaces of the data contracts that name one explicitly. They are the namespaces the contracts would
/// get by default from their CLR namespace, kept fixed so that saved data stays readable when classes move.
/// </summary>
public static class DataContractNamespaces
{
	private const string Prefix = "http://schemas.datacontract.org/2004/07/";

	public const string N_Statemachine = Prefix + "elbeRo.Statemachine";
	public const string N_Quests = Prefix + "Caravan.QuestSystem";
	public const string N_Encounter = Prefix + "Caravan.Encounter";
	public const string N_ItemSystem = Prefix + "Caravan.ItemSystem";
}
