/// <summary>
/// Marks a UI element of the old UI base (see <see cref="UIBase"/>).
/// </summary>
public interface IUIBase
{
}
