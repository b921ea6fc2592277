using System.Runtime.InteropServices;

namespace GoogleContactPlugin.GoogleContactInterface
{
    /// <summary>
    /// COM source interface named by GoogleContactImpl. It has no members, since nothing raises an
    /// event.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WorldCard_Events
    {
    }
}
