/*
 * Keeps a remoted object alive indefinitely by giving it no lease, until an explicit Dispose
 * disconnects it and any nested remoted objects a subclass exposes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;

namespace ZALNERO.Database.AtlasDatabase
{
  /// <summary>
  /// Disposable MarshalByRefObject.
  /// </summary>
  public class EternalMarshalByRefObject : MarshalByRefObject, IDisposable
  {
    #region private fields

    /// <summary>
    /// Set by the first Dispose call, so later calls return early and disconnection happens at most
    /// once.
    /// </summary>
    private bool disposed = false;

    #endregion

    #region public methods

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Force disconnect object from remoting.
    /// </summary>
    public void Dispose(bool disposing)
    {
      if (disposed)
        return;

      // Only an explicit Dispose disconnects; the finalizer passes false, so it only sets the
      // flag.
      if (disposing)
      {
        // Disconnect
        Disconnect();
      }

      // Note disposing has been done.
      disposed = true;
    }

    #endregion

    #region protected fields

    /// <summary>
    /// Subclasses override this to yield objects to disconnect along with this one; by default it
    /// yields none.
    /// </summary>
    protected virtual IEnumerable<MarshalByRefObject> NestedMarshalByRefObjects { get { yield break; } }

    #endregion

    #region public methods

    ~EternalMarshalByRefObject()
    {
      Dispose(false);
    }

    #endregion

    #region private methods

    private void Disconnect()
    {
      RemotingServices.Disconnect(this);

      foreach (MarshalByRefObject marshalByRefObject in NestedMarshalByRefObjects)
        RemotingServices.Disconnect(marshalByRefObject);
    }

    /// <summary>
    /// Eternal life
    /// </summary>
    /// <returns></returns>
    public override object InitializeLifetimeService()
    {
      // A null lease means the object never expires and stays reachable until it is disposed.
      return null;
    }

    #endregion
  }
}
