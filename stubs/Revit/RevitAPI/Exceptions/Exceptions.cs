// Stand-in for the host's Autodesk.Revit.Exceptions. As in the host, their base derives from System.Exception, not
// System.ApplicationException, so a catch of the latter does not take them.
namespace Autodesk.Revit.Exceptions
{
    /// <summary>
    /// Exception types here carry only a message and form a tree, with path and file errors under
    /// the argument branch and modification or missing-functionality errors under the
    /// invalid-operation branch, so one catch clause covers its branch.
    /// </summary>
    public class ApplicationException : System.Exception
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
    }
    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }
    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
    }
    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message) { }
    }
    public class InternalException : ApplicationException
    {
        public InternalException(string message) : base(message) { }
    }
}
namespace Autodesk.Revit.Exceptions
{
    public class InvalidPathArgumentException : ArgumentException
    {
        public InvalidPathArgumentException(string message) : base(message) { }
    }
    public class FileArgumentNotFoundException : ArgumentException
    {
        public FileArgumentNotFoundException(string message) : base(message) { }
    }
    public class ModificationForbiddenException : InvalidOperationException
    {
        public ModificationForbiddenException(string message) : base(message) { }
    }
    public class OptionalFunctionalityNotAvailableException : InvalidOperationException
    {
        public OptionalFunctionalityNotAvailableException(string message) : base(message) { }
    }
}
namespace Autodesk.Revit.Exceptions
{
    public class FileArgumentAlreadyExistsException : ArgumentException
    {
        public FileArgumentAlreadyExistsException(string message) : base(message) { }
    }
}
