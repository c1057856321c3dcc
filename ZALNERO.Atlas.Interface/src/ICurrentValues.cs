/*
 * Shared current ids for patient, clinic, examiner, user and session, each with its own change
 * event, plus a logon status event.
 */
namespace ZALNERO.Atlas.Interface
{
    public interface ICurrentValues
    {
        int CurrentPatientId { get; set; }
        
        int CurrentClinicId { get; set; }
        
        int CurrentExaminerId { get; set; }
        
        int CurrentUserId { get; set; }
        
        int CurrentSessionId { get; set; }

        /// <summary>
        /// Unlike the other id events, this one carries two ints, so handlers read both Parameter
        /// and Parameter2.
        /// </summary>
        event GenericEventHandler<GenericEventArgs<int, int>> CurrentPatientChanged;
        
        event GenericEventHandler<GenericEventArgs<int>> CurrentClinicChanged;
        
        event GenericEventHandler<GenericEventArgs<int>> CurrentExaminerChanged;
        
        event GenericEventHandler<GenericEventArgs<int>> CurrentUserChanged;
        
        event GenericEventHandler<GenericEventArgs<int>> CurrentSessionChanged;
        
        event GenericEventHandler<GenericEventArgs<bool>> LogonStatusChanged;

    }
}
