/*
 * Event payloads that carry one or two values. Deriving from EternalMarshalByRefObject satisfies
 * GenericEventHandler's constraint and lets the payloads cross remoting boundaries by reference.
 */
namespace ZALNERO.Atlas.Interface
{
    public class GenericEventArgs<T> : EternalMarshalByRefObject
    {
        public T Parameter { get; private set; }
        
        public GenericEventArgs(T parameters)
        {
            Parameter = parameters;
        }

    }

    public class GenericEventArgs<T, U> : GenericEventArgs<T>
    {
        public U Parameter2 { get; private set; }

        public GenericEventArgs(T parameter, U parameter2) : base(parameter)
        {
            Parameter2 = parameter2;
        }
    }

}
