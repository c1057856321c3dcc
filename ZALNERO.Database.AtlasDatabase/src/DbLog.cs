using System;
using ZALNERO.Atlas.Interface;
using DataService = ZALNERO.Atlas.Adapter.DataService;

namespace ZALNERO.Database.AtlasDatabase
{
    /// <summary>
    /// Writes log entries as rows of the host's log. Each entry is saved at once, and with it every
    /// change still pending in the shared context.
    /// </summary>
    internal class DbLog : IDbLog
    {
        public void Info(Crud operation, PermissionObject referenceObject, string message, params object[] args)
        {
            Info(operation, referenceObject, 0, message, args);
        }

        public void Info(Crud operation, PermissionObject referenceObject, int objectId, string message, params object[] args)
        {
            var service = AtlasDatabase.Adapter.Service;
            AtlasDatabase.Adapter.Entities.AddToLog(new DataService.Log
            {
                CreateDate = DateTime.Now.ToISO8601String(),
                Crud = (int)operation,
                UserId = service.CurrentUserId,
                MachineName = Environment.MachineName,
                PatientId = service.CurrentPatientId,
                EventInfo = string.Format(message, args),
                PermissionObjectId = (int)referenceObject,
                ObjectId = objectId,
                ApplicationId = AtlasDatabase.Adapter.Application.Guid
            });
            AtlasDatabase.Adapter.Entities.SaveChanges();
        }
    }
}
