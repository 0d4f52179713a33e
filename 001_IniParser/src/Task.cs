/*
 * Wraps a CTaskManager task built from a coroutine, forwards start, stop, pause and state to it,
 * and re-raises its finish together with the task's name.
 */
using UnityEngine;
using System.Collections;

public class Task {
    private string m_taskName;
	private CTaskManager.TaskState m_task;

    public delegate void FinishedHandler(string taskName, bool manual);
	public FinishedHandler Finished;

    public Task(string taskName, IEnumerator c, bool autoStart = true)
    {
        m_taskName = taskName;
        m_task = CTaskManager.CreateTask(c);
        // Subscribes before starting so the finish is always reported; with autoStart false the
        // caller must call Start.
        m_task.Finished += TaskFinished;
        if (autoStart)
        {
            Start();
        }
    }

    public bool Running
    {
        get
        {
            return m_task.Running;
        }
    }

    public bool Paused
    {
        get
        {
            return m_task.Paused;
        }
    }

    public void Start()
    {
        m_task.Start();
    }

    public void Stop()
    {
        m_task.Stop();
    }

    public void Pause()
    {
        m_task.Pause();
    }

    public void Unpause()
    {
        m_task.Unpause();
    }

    private void TaskFinished(bool manual)
    {
        // Copies the handler to a local so one removed between the check and the call is not
        // invoked as null.
        FinishedHandler handler = Finished;
        if (handler != null)
        {
            handler(m_taskName, manual);
        }
    }
}
