using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game keeps its managers in statics (Global.*) and the engine stand-in one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The project's own task (Task.cs, which CTaskManager runs) over the engine stand-in's frames.
public class TaskTests
{
	static IEnumerator Steps(List<float> log)
	{
		log.Add(Time.time);
		yield return null;
		log.Add(Time.time);
		yield return new WaitForSeconds(0.45f);
		log.Add(Time.time);
	}

	static IEnumerator Count(int[] n)
	{
		while (true) { n[0]++; yield return null; }
	}

	[Fact]
	public void TaskRunsItsCoroutineFrameByFrameAndCanBePausedAndStopped()
	{
		Engine.Reset();
		List<float> log = new List<float>();
		List<string> ended = new List<string>();
		Task steps = new Task("steps", Steps(log));
		steps.Finished += (name, manual) => ended.Add(name + ":" + manual);

		Assert.Single(log);
		Engine.RunFrame();
		Assert.Equal(2, log.Count);
		for (int i = 0; i < 13; i++) Engine.RunFrame();
		Assert.Equal(2, log.Count);		// still waiting out the 0.45 s
		Engine.RunFrame();
		Assert.Equal(3, log.Count);
		Assert.False(steps.Running);
		Assert.Equal(new[] { "steps:False" }, ended);

		int[] n = { 0 };
		Task counter = new Task("counter", Count(n));
		counter.Finished += (name, manual) => ended.Add(name + ":" + manual);
		Engine.RunFrame();
		counter.Pause();
		Engine.RunFrame(); Engine.RunFrame();
		Assert.Equal(2, n[0]);
		counter.Unpause();
		Engine.RunFrame();
		counter.Stop();
		Engine.RunFrame();
		Assert.Equal(3, n[0]);
		Assert.Equal("counter:True", ended[1]);
	}
}
