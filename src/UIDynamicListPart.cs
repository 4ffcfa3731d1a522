/// <summary>
/// Abstract list item holding two indices; subclasses report height and width.
/// </summary>
public abstract class UIDynamicListPart : UICommonWidget
{
	public int CurrentIndex = 0;
	public int TransformIndex = 0;
	public abstract int GetHeight();
	public abstract int GetWidth();

}
