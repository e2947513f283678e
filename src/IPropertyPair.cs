/*
 * Read-only tag and value pair, the item type passed to ISubmitCallback.SubmitChanges.
 */
namespace UIBuilder
{
   public interface IPropertyPair
	{
		string Tag{get;}
    
		string Value{get;}
    }
}
