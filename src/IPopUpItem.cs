/// <summary>
/// A popup that can be closed outright, or asked to close and report the result as a bool.
/// </summary>
public interface IPopUpItem
{
	void ClosePopUp();
	bool TryClosePopUp();
}
