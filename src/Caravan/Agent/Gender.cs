namespace Caravan.Agent
{
    public enum Gender
    {
        Male,
        Female
    }
}
