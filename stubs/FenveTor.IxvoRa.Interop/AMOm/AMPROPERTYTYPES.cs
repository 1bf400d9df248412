// Stand-in for the document vault server's object model (FenveTor.IxvoRa.Interop.AMOm), which
// cannot be had here: see the top-level README.md.
namespace FenveTor.IxvoRa.Interop.AMOm
{
    /// <summary>
    /// Type of a vault property, as named in the [Properties] section of definitions.txt.
    /// </summary>
    public enum AMPROPERTYTYPES
    {
        AMPROPERTY_CHAR,
        AMPROPERTY_INTEGER
    }
}
