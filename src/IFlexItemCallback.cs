/*
 * Callback contract that supplies list text, plain text and check state per widget tag.
 */
namespace UIBuilder
{	
	public interface IFlexItemCallback
	{
        string[] GetStringListItem(object tag, ref int selectedIndex);
        string GetStringItem(object tag);
        bool GetCheckState(object tag);
	}
}
