/*
 * Flags that name the objects permissions apply to. Each member is its own bit, so a set of
 * objects fits in one int; for example, Patient | Session = 4 + 128 = 132. Test membership with a
 * bitwise AND, since combined values match no single member.
 */
using System;

namespace ZALNERO.Atlas.Interface
{
    [Flags]
    public enum PermissionObject
    {
        None = 0,
        Context = 1 << 0,
        Category = 1 << 1,
        Patient = 1 << 2,
        Application = 1 << 3,
        Report = 1 << 4,
        Calendar = 1 << 5,
        Schedule = 1 << 6,
        Session = 1 << 7,
        Permission = 1 << 8,
        Log = 1 << 9,
        Database = 1 << 10,
        Settings = 1 << 11,
        Security = 1 << 12,
        DataExchange = 1 << 13,
        Examiner = 1 << 14,
        Clinic = 1 << 15,
        License = 1 << 16,
        All = Context | Category | Application | Report | Calendar | Schedule | Permission | Patient | Session | Log | DataExchange | Examiner | Clinic | Database
    }
}
