/// <summary>
/// Logging contract with plain and format variants at info, warning and error level, plus a loader
/// that returns a CSV file's text by its name.
/// </summary>
public interface ILogger
{
    void Log(string pLogMessage);
    void LogFormat(string pLogMessage, params object[] args);

    void LogWarning(string pLogMessage);
    void LogWarningFormat(string pLogMessage, params object[] args);

    void LogError(string pLogMessage);
    void LogErrorFormat(string pLogMessage, params object[] args);
}

public interface ICSVLoader
{
    string LoadCSVText(string pCSVName);
}
