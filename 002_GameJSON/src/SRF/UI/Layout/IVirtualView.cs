/*
 * Declares one method that receives an untyped data object.
 */
namespace SRF.UI.Layout
{
    public interface IVirtualView
    {
        void SetDataContext(object data);
    }
}
