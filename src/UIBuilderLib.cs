/*
 * Factory entry point: CreateDialog returns a new internal FlexibleDialog as IFlexibleDialog.
 */
namespace UIBuilder
{	
	public class UIBuilderLib
	{
		protected UIBuilderLib()
		{ }

        public static IFlexibleDialog CreateDialog()
        {
            return new Internal.FlexibleDialog();
        }
	}
}
