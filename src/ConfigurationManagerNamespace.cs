/// <summary>
/// The configuration namespace, which the battle's turn queue names in its usings.
/// </summary>
namespace ConfigurationManager
{
}
