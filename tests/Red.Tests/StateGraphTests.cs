/*
 * Checks StateGraph and its MonoBehaviour form by logging every hook into a list and comparing the
 * order. The assembly attribute turns off parallel tests, since these tests share the static
 * Engine, Game and SaveManager.Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StateGraphTests
{
	// A graph that writes down each state method as it runs
	class Graph : StateGraph
	{
		public readonly List<string> log = new List<string>();
		public State A, B;
		public StateP P;
		
		public Graph()
		{
			// The end hook logs whether m_StateBegin is already B, showing the new state is being
			// entered as the old one ends.
			A = new State(this, "A", () => log.Add("A.begin"), () => log.Add("A.update"), () => log.Add("A.end:" + (m_StateBegin == B ? "B" : "?")));
			B = new State(this, "B", () => log.Add("B.begin"), () => log.Add("B.update"), () => log.Add("B.end"), () => log.Add("B.gui"));
			// A StateP with no begin or end, only an update and the two pause hooks.
			P = new StateP(this, "P", null, () => log.Add("P.update"), null, () => log.Add("P.beginPause"), () => log.Add("P.endPause"));
		}
		public void Go(State s) { ChangeState(s); }
		public void Stop() { StopState(); }
	}
	
	[Fact]
	public void ChangeStateEndsTheOldStateWhileTheNewOneIsBeingEnteredThenBeginsIt()
	{
		Graph g = new Graph();
		Assert.True(g.IsStopped());
		g.Go(g.A);
		g.Update();
		g.Go(g.B);
		g.OnGUI();
		// There is no B.update, as no Update ran after the change, and OnGUI reaches only B.
		Assert.Equal(new[] { "A.begin", "A.update", "A.end:B", "B.begin", "B.gui" }, g.log);
		Assert.False(g.IsStopped());
	}
	
	[Fact]
	public void AChangeMadeByTheEndOfTheOldStateWinsOverTheOneUnderWay()
	{
		Graph g = new Graph();
		// Its end changes to A, so going to B ends it, A begins and B never does.
		State redirect = new State(g, "R", null, null, () => g.Go(g.A));
		g.Go(redirect);
		g.Go(g.B);
		Assert.Equal(new[] { "A.begin" }, g.log);
		g.Update();
		Assert.Equal("A.update", g.log[1]);
	}
	
	[Fact]
	public void StopStateEndsTheCurrentStateAndLeavesTheGraphStopped()
	{
		Graph g = new Graph();
		g.Go(g.B);
		g.Stop();
		g.Update();
		// The Update after the stop logs nothing.
		Assert.Equal(new[] { "B.begin", "B.end" }, g.log);
		Assert.True(g.IsStopped());
	}
	
	[Fact]
	public void PauseSuspendsUpdatesAndCallsThePauseHooksOfAPState()
	{
		Graph g = new Graph();
		g.Go(g.P);
		g.Pause(true);
		// The second pause adds no second beginPause, and the paused Update logs nothing.
		g.Pause(true);
		g.Update();
		g.Pause(false);
		g.Update();
		Assert.Equal(new[] { "P.beginPause", "P.endPause", "P.update" }, g.log);
	}
	
	// A MonoBehaviour graph run by the engine's frames
	class GraphMB : StateGraphMB
	{
		public readonly List<string> log = new List<string>();
		public StateMB Plain;
		public StateMBP WithGUI;
		
		protected override void OnStart()
		{
			Plain = new StateMB(this, "Plain", null, () => log.Add("plain.update"), null, () => log.Add("plain.gui"));
			// The final true keeps this state's GUI drawn during a pause.
			WithGUI = new StateMBP(this, "WithGUI", null, () => log.Add("p.update"), null, () => log.Add("p.beginPause"), () => log.Add("p.endPause"), () => log.Add("p.gui"), true);
			log.Add("start");
			ChangeState(Plain);
		}
		protected override void OnUpdate() { log.Add("onUpdate"); }
		public void Go(StateMB s) { ChangeState(s); }
	}
	
	[Fact]
	public void TheMonoBehaviourGraphStartsUpdatesAndDrawsThroughTheEngineFrames()
	{
		Engine.Reset();
		GraphMB g = new GameObject("graph").AddComponent<GraphMB>();
		Engine.RunFrame();
		g.Pause();
		Engine.RunFrame();
		// The first frame runs OnStart, the state update, OnUpdate and the GUI; while paused only
		// OnUpdate still runs.
		Assert.Equal(new[] { "start", "plain.update", "onUpdate", "plain.gui", "onUpdate" }, g.log);
	}
	
	[Fact]
	public void APStateOfTheMonoBehaviourGraphKeepsItsGUIInPauseWhenAskedTo()
	{
		Engine.Reset();
		GraphMB g = new GameObject("graph").AddComponent<GraphMB>();
		Engine.RunFrame();
		g.Go(g.WithGUI);
		g.log.Clear();
		g.Pause(true);
		Engine.RunFrame();
		g.Pause(false);
		// In the pause, p.gui is drawn but p.update is not.
		Assert.Equal(new[] { "p.beginPause", "onUpdate", "p.gui", "p.endPause" }, g.log);
	}
	
	[Fact]
	public void AStageActionFiresOnceItsTimeHasPassed()
	{
		Engine.Reset();
		int iCalls = 0;
		StageAction action = new StageAction(0.1f, () => iCalls++);
		Engine.RunFrame();
		action.Update();
		Assert.Equal(0, iCalls);
		Assert.False(action.IsStopped());
		for (int i = 0; i < 5; i++)
		{
			Engine.RunFrame();
			action.Update();
		}
		// It fires once, then stays stopped for the rest of the updates.
		Assert.Equal(1, iCalls);
		Assert.True(action.IsStopped());
	}
	
	// A stage whose delayed action delays another one
	class ChainedStage : Stage
	{
		public int iCalls;
		/// <summary>
		/// The inner action is added while the outer one fires; three updates fire it exactly once.
		/// </summary>
		public ChainedStage() : base(null) { WaitAndDo(0.0f, () => WaitAndDo(0.0f, () => iCalls++)); }
	}
	
	[Fact]
	public void ADelayedActionMayDelayAnotherThatFiresOnALaterUpdate()
	{
		Engine.Reset();
		ChainedStage stage = new ChainedStage();
		for (int i = 0; i < 3; i++)
		{
			Engine.RunFrame();
			stage.Update();
		}
		Assert.Equal(1, stage.iCalls);
	}
}
