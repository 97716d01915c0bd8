using UnityEngine.UI;

/// <summary>
/// A Text whose id, when set, puts that ID's translation in it.
/// </summary>
public class LocalizationUIElement : Text
{
	Loc.ID _id;

	public Loc.ID id
	{
		get { return _id; }
		set
		{
			_id = value;
			text = Loc.getString(value);
		}
	}
}
