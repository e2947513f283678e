/*
 * Receives the submitted tag and value pairs and returns a boolean result.
 */
namespace UIBuilder
{	
	public interface ISubmitCallback
	{
        bool SubmitChanges(IPropertyPair[] items);
	}
}
