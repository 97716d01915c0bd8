/*
 * Runs single gameplay components under the engine's frame loop and checks their visible effect.
 * This covers a button calling a named method, clouds moving and wrapping, a collision re-enabling
 * scripts, a line drawn to a target and an animator flag set after a delay. Objects are kept
 * inactive while fields are assigned, so the components see those fields when they activate.
 */
using UnityEngine;
using Xunit;

// The small gameplay pieces, each run by the engine stand-in.
public class PiecesTests
{
	public class Receiver : MonoBehaviour
	{
		public GameObject clicked;
		public void onClicked(GameObject go) { clicked = go; }
	}

	[Fact]
	public void ButtonClickCallsTheNamedMethodWithTheClickedObject()
	{
		Engine.Reset();
		var receiver = new GameObject("Target").AddComponent<Receiver>();
		var button = new GameObject("Button").AddComponent<ButtonClick>();
		button.target = receiver.gameObject;
		button.script = "Receiver";
		button.method = "onClicked";
		Engine.Frame();
		Engine.Click(button.gameObject);
		Assert.Same(button.gameObject, receiver.clicked);
	}

	[Fact]
	public void CloudsDriftForwardAndWrapPast600()
	{
		Engine.Reset();
		var cloud = new GameObject("Cloud").transform;
		var far = new GameObject("Far").transform;
		far.position = new Vector3(1, 2, 599.995f);
		var go = new GameObject("Clouds");
		// The object stays inactive until clouds is assigned, so the mover's startup already sees
		// both transforms.
		go.SetActive(false);
		go.AddComponent<MapCloudsMover>().clouds = new[] { cloud, far };
		go.SetActive(true);
		Engine.RunFrames(10);
		// Ten frames move z from 0 to 0.1, so the far cloud at 599.995 crosses 600 in the first
		// frame and wraps to about −100, with y unchanged.
		Assert.Equal(0.1f, cloud.position.z, 4);
		Assert.InRange(far.position.z, -100f, -99.8f);
		Assert.Equal(2f, far.position.y);
	}

	[Fact]
	public void CollisionReenablesEveryScriptOnceThenRemovesItself()
	{
		Engine.Reset();
		var parent = new GameObject("Character");
		var parentScript = parent.AddComponent<Receiver>();
		var child = new GameObject("Body");
		child.transform.SetParent(parent.transform);
		var childScript = child.AddComponent<Receiver>();
		var enabler = child.AddComponent<EnableScripts>();
		parentScript.enabled = false;
		childScript.enabled = false;
		Engine.Frame();
		// One collision enables the disabled script on the child and the one on its parent.
		child.SendMessage("OnCollisionEnter", new Collision());
		Assert.True(parentScript.enabled);
		Assert.True(childScript.enabled);
		// The component is removed by the next frame, so a later collision enables nothing more.
		Engine.Frame();
		Assert.Null(child.GetComponent<EnableScripts>());
	}

	[Fact]
	public void LineRunsFromTheObjectToItsTarget()
	{
		Engine.Reset();
		var target = new GameObject("Target").transform;
		target.position = new Vector3(3, 4, 5);
		var go = new GameObject("Line");
		go.SetActive(false);
		go.transform.position = new Vector3(1, 1, 1);
		var line = go.AddComponent<LineRenderer>();
		go.AddComponent<CS.Test.LineToTarget>().target = target;
		go.SetActive(true);
		Assert.Equal(new Vector3(1, 1, 1), line.GetPosition(0));
		Assert.Equal(new Vector3(3, 4, 5), line.GetPosition(1));
	}

	[Fact]
	public void StateAllowsPressingAfter1point2SecondsOncePerEntry()
	{
		Engine.Reset();
		var animator = new GameObject("Button").AddComponent<Animator>();
		var state = new buttonCanBePressed();
		state.OnStateEnter(animator, new AnimatorStateInfo(), 0);
		Assert.False(animator.GetBool("canpress"));
		// After 60 frames the flag is still false. After 74 frames in all it is true, which places
		// the switch between the two counts. Entering the state again clears the flag.
		for (int i = 0; i < 60; i++) { Engine.Frame(); state.OnStateUpdate(animator, new AnimatorStateInfo(), 0); }
		Assert.False(animator.GetBool("canpress"));
		for (int i = 0; i < 14; i++) { Engine.Frame(); state.OnStateUpdate(animator, new AnimatorStateInfo(), 0); }
		Assert.True(animator.GetBool("canpress"));
		state.OnStateEnter(animator, new AnimatorStateInfo(), 0);
		Assert.False(animator.GetBool("canpress"));
	}
}
