/*
 * Remotable event holder. A caller raises GenericEvent through InvokeEvent, which does nothing
 * when no handler is subscribed.
 */
namespace ZALNERO.Atlas.Interface
{
    /// <summary>
    /// T must derive from EternalMarshalByRefObject, so event arguments are remoted by reference.
    /// </summary>
    public delegate void GenericEventHandler<T>(object sender, T e) where T : EternalMarshalByRefObject;

    public class GenericEventWrapper<T> : EternalMarshalByRefObject where T : EternalMarshalByRefObject
    {
        public event GenericEventHandler<T> GenericEvent;

        public void InvokeEvent(object sender, T eventArguments)
        {
            if (GenericEvent == null)
                return;

            GenericEvent(sender, eventArguments);
        }

    }

}
