/*
 * A UIViewBase view kind that adds no members of its own.
 */
namespace SelbeRix.UI
{
    public class DialogView : UIViewBase
    {
    }
}
