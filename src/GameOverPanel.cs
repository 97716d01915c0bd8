/// <summary>
/// The panel shown after a run, with its goal view.
/// </summary>
public class GameOverPanel : MenuPanelBase
{
	public InfoView infoView;

	public override void init()
	{
	}

	public override void show()
	{
		animatedMenuElement.showAnimated();
	}

	protected override void closeMe()
	{
		animatedMenuElement.hideAnimated();
	}

	protected override void destroyed()
	{
	}
}
