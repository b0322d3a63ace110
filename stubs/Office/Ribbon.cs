// Stand-in for the Office ribbon interfaces (Microsoft.Office.Core, from the Office primary interop
// assembly) and the Office tools factories (Microsoft.Office.Tools.*), which NuGet does not serve.
// The host program implements IRibbonUI and IRibbonControl; the add-in implements IRibbonExtensibility.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>Handed to the add-in's ribbon collection; the add-in builds its ribbon from markup instead.</summary>
    public class RibbonFactory
    {
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>What the host hands an add-in to create its Office tools objects.</summary>
    public class Factory
    {
        private readonly Ribbon.RibbonFactory ribbonFactory = new Ribbon.RibbonFactory();

        public Ribbon.RibbonFactory GetRibbonFactory() => ribbonFactory;
    }
}
