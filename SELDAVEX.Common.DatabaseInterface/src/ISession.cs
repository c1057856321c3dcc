/*
 * A session of a patient: its name, dates, application and module ids, image, tests and protocol,
 * which callers edit, then persist with Save or remove with Delete.
 */
using System;
using System.Collections.Generic;

namespace SELDAVEX.Common.DatabaseInterface
{
    public interface ISession
    {
        int Id { get; }
        string Name { get; set; }
        DateTime CreateDate { get; set; }
        DateTime UpdateDate { get; set; }
        Guid ApplicationId { get; set; }
        Guid ModuleId { get; set; }
        string Image { get; set; }
        /// <summary>
        /// Tests has no setter; new tests come only through GetInstance.
        /// </summary>
        IEnumerable<ITest> Tests { get; }
        IProtocol Protocol { get; }

        /// <summary>
        /// ITest gives a new test added to this session.
        /// </summary>
        T GetInstance<T>() where T : class;

        void Save(bool isLogging);
        void Delete();
    }
}
