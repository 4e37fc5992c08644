// Stand-in for the host's Autodesk.Revit.DB.Transaction: RollBack undoes the elements
// that the transaction added or deleted.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error }

    public class Transaction : IDisposable
    {
        readonly Document document;
        internal readonly List<int> Created = new List<int>();
        internal readonly List<Element> Deleted = new List<Element>();

        public Transaction(Document document) : this(document, "") { }
        public Transaction(Document document, string name) { this.document = document; Name = name; }

        public string Name { get; }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;

        public TransactionStatus Start()
        {
            if (document.OpenTransaction != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is already open.");
            document.OpenTransaction = this;
            return Status = TransactionStatus.Started;
        }

        public TransactionStatus Start(string name) => Start();

        public TransactionStatus Commit()
        {
            if (Status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            document.OpenTransaction = null;
            return Status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (Status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            foreach (var id in Created) document.Remove(new ElementId(id));
            foreach (var e in Deleted) document.Add(e);
            document.OpenTransaction = null;
            return Status = TransactionStatus.RolledBack;
        }


        public void Dispose()
        {
            if (Status == TransactionStatus.Started) RollBack();
        }
    }
}
