// The button kit's namespace, which the journal's sheets and tab buttons name in their usings.
namespace Gui.UiKit.ButtonUI
{
}
