/*
 * Keeps a short, de-duplicated history of Unity log messages in a persistent singleton so a bug
 * report can attach it. handleLog receives both engine logs and silent ones added through Log or
 * addSilentLog, and getLogQueue flattens the history into newline-separated text.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using UnityEngine;

public class LogReports : MonoBehaviour
{
    private static int log_depth = 25;
    
    private Queue<string> log_queue = new(); // most recent items are enqueued, items are dequeued when log_depth is exceeded
    private Maybe<string> previous_log = new();
    
    private int previous_repeat = 0;
    
    public static LogReports instance {get; private set;}
    private void Awake()
    {
        // A second copy destroys its own GameObject, leaving the first instance in place.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        
        DontDestroyOnLoad(this.gameObject);
        instance = this;
    }
    
    private void OnEnable()
    {
        Application.logMessageReceived += handleLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= handleLog;
    }
    
    public static void Log(string _log_string, LogType _type = LogType.Log) {
        if (instance == null) return;
        instance.addSilentLog(_log_string, _type);
    }
    
    public void addSilentLog(string _log_string, LogType _type = LogType.Log) {
        handleLog(_log_string, "silent", _type);
    }
    
    private void handleLog(string _logString, string _stackTrace, LogType _type)
    {
        // Errors and exceptions carry their stack trace and bypass the shouldLog filter; silent
        // logs pass "silent" as that trace.
        var stack_trace = _type.equalToAny(LogType.Exception, LogType.Error);
         
        if (!stack_trace && !shouldLog(_logString)) return;

        var log = $"[{_type}] {_logString}" + (stack_trace ? "\n" + _stackTrace : "");

        // The newest message is held back in previous_log rather than queued, so repeats only bump
        // a counter; three identical messages become one "[x3]" entry.
        if (previous_log.is_some && previous_log.value == log) {
            previous_repeat += 1;
            return;
        }
       
        if (previous_log.is_some) 
            log_queue.Enqueue((previous_repeat > 0 ? $"[x{previous_repeat + 1}] " : "") + previous_log.value);

        previous_log = log.maybe();
        previous_repeat = 0;
        
        // After each enqueue the queue is trimmed back to at most 25 entries, plus the one still
        // held in previous_log.
        if (log_queue.Count > log_depth) log_queue.Dequeue();
    }

    private bool shouldLog(string _log_string) {
        if (_log_string == "Save (metadata): True") return false;
        
        return true;
    }
    
    public string getLogQueue() {
        var log = log_queue.ToArray().Aggregate("", (_a, _l) => _a += _l + "\n");

        return log + (previous_log.is_some 
            ? (previous_repeat > 0 ? $"[x{previous_repeat + 1}] " : "") + previous_log.value 
            : "");
    }
}
