/// <summary>
/// The shared library's namespace, which SquadIcon names in its usings.
/// </summary>
namespace Lib
{
}
