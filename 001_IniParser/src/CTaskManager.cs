/*
 * Wraps a coroutine in a TaskState that the single hidden CTaskManager instance runs, and adds
 * pause, stop and a Finished event. CreateTask makes that instance on first use, so a task must be
 * made through CreateTask before Start is called.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Runs Task coroutines on one hidden object that survives scene loads, so a task keeps going
/// whoever started it. A TaskState can be paused, resumed and stopped from outside.
/// </summary>
public class CTaskManager : MonoBehaviour
{
    public class TaskState
    {
        public delegate void FinishedHandler(bool manual);
        public event FinishedHandler Finished;

        private IEnumerator m_Coroutine;
        private bool m_bRunning;
        private bool m_bPaused;
        private bool m_bStopped;

        public bool Running { get { return m_bRunning; } }
        public bool Paused { get { return m_bPaused; } }

        public TaskState(IEnumerator c)
        {
            m_Coroutine = c;
        }

        public void Pause()
        {
            m_bPaused = true;
        }

        public void Unpause()
        {
            m_bPaused = false;
        }

        public void Start()
        {
            m_bRunning = true;
            // s_Instance is set only by CreateTask, and without it this call throws.
            s_Instance.StartCoroutine(CallWrapper());
        }

        public void Stop()
        {
            m_bStopped = true;
            // Takes effect when the wrapper next resumes, after the step the coroutine is
            // currently waiting on.
            m_bRunning = false;
        }

        IEnumerator CallWrapper()
        {
            while (m_bRunning)
            {
                if (m_bPaused)
                {
                    // While paused, the inner coroutine is not advanced; the wrapper waits a frame
                    // and checks again.
                    yield return null;
                }
                else if (m_Coroutine != null && m_Coroutine.MoveNext())
                {
                    yield return m_Coroutine.Current;
                }
                else
                {
                    m_bRunning = false;
                }
            }

            FinishedHandler handler = Finished;
            // Passes true only when Stop ended the task, and false when the coroutine ran to its
            // end.
            if (handler != null)
                handler(m_bStopped);
        }
    }

    static CTaskManager s_Instance;

    public static TaskState CreateTask(IEnumerator coroutine)
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("CTaskManager");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<CTaskManager>();
        }
        return new TaskState(coroutine);
    }
}
