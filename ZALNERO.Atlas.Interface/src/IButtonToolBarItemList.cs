/*
 * Identified list of toolbar items with lookup by button name. Items has only a getter, so callers
 * change the list's contents, not the list itself.
 */
using System;
using System.Collections.Generic;

namespace ZALNERO.Atlas.Interface
{
    public interface IButtonToolBarItemList
    {
        Guid Id { get; set; }

        IList<IButtonToolBarItem> Items { get; }

        IButtonToolBarItem FindItem(string buttonName);
    }
}
