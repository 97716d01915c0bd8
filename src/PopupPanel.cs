/// <summary>
/// The kinds of popup ProgressPanelsV2.showPopup shows (with Popups).
/// </summary>
public class PopupPanel
{
	public enum POPUPTYPE { SOFTWARE_UPDATE }
}
