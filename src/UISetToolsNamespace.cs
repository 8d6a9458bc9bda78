// The interface set tools' namespace, which the station's buildings page names in its usings.
namespace UISetTools
{
}
