// Stand-in for FairyGUI.Utils.XML (the package description handed to ConstructFromXML; empty since the art is absent); own code.
namespace FairyGUI.Utils
{
    public class XML
    {
    }
}
