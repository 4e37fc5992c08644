[System.Runtime.InteropServices.ComVisible(false)]
public interface IStatusReporter
{
    string GetStatusText();
    int? GetErrorCode();
    void ClearStatus();
    void SetProgress(double progress);
}
