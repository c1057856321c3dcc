/*
 * Toolbar button model. Click handling is an Action delegate, and CanExecuteCommand and
 * HasPermission are separate predicates.
 */
using System;
using System.Windows.Media;

namespace ZALNERO.Atlas.Interface
{
    public interface IButtonToolBarItem
    {
        Action ItemClickedEvent { get; set; }

        Guid Id { get; set; }

        string ItemName { get; set; }

        string ItemToolTip { get; set; }

        Geometry ItemImage { get; set; }

        /// <summary>
        /// Raises a click from code; the two flags say whether the permission and can-execute
        /// predicates take part.
        /// </summary>
        void CauseButtonClick(bool CheckPermission, bool CheckCanExecute);

        Func<bool> CanExecuteCommand { get; set; }

        Func<bool> HasPermission { get; set; }

        bool KeepState { get; set; }

        bool IsSelected { get; set; }

    }
}
