using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The life-cycle rules of the engine stand-in that every job rests on.
/// </summary>
public class EngineTests : GameTest
{
    public EngineTests() : base(false)
    {
    }

    private class Probe : MonoBehaviour
    {
        public static List<string> calls = new List<string>();
        public Transform target;
        public List<Transform> targets;
        public List<int> own = new List<int>();
        public int entered;

        void Awake() { calls.Add("Awake " + name); }
        void OnEnable() { calls.Add("OnEnable " + name); }
        void Start() { calls.Add("Start " + name); }
        void Update() { calls.Add("Update " + name); }
        void OnDisable() { calls.Add("OnDisable " + name); }
        void OnTriggerEnter(Collider other) { entered++; }

        IEnumerator Tick()
        {
            while (true)
            {
                calls.Add("Tick");
                yield return new WaitForSeconds(0.1f);
            }
        }

        private void Hidden() { calls.Add("Hidden"); }
        protected virtual void Virtual() { calls.Add("base"); }
        void Fail() { throw new System.InvalidOperationException("boom"); }
    }

    private class DerivedProbe : Probe
    {
        protected override void Virtual() { calls.Add("override"); }
    }

    [Fact]
    public void AwakeWaitsForActivationAndStartForTheNextFrame()
    {
        Probe.calls.Clear();
        GameObject go = new GameObject("a");
        go.SetActive(false);
        go.AddComponent<Probe>();
        Assert.Empty(Probe.calls);

        go.SetActive(true);
        Assert.Equal(new[] { "Awake a", "OnEnable a" }, Probe.calls);
        EngineLoop.Step();
        Assert.Equal(new[] { "Awake a", "OnEnable a", "Start a", "Update a" }, Probe.calls);
        go.SetActive(false);
        EngineLoop.Step();
        Assert.Equal("OnDisable a", Probe.calls[Probe.calls.Count - 1]);
    }

    [Fact]
    public void InstantiateCopiesTheHierarchyAndPointsReferencesAtTheCopies()
    {
        GameObject prefab = EngineLoop.Prefab("p");
        GameObject child = new GameObject("child");
        child.transform.parent = prefab.transform;
        Probe probe = prefab.AddComponent<Probe>();
        probe.target = child.transform;
        probe.targets = new List<Transform> { child.transform, prefab.transform };
        Probe.calls.Clear();

        Probe copy = ((GameObject)Object.Instantiate(prefab, new Vector3(1, 2, 0), Quaternion.identity)).GetComponent<Probe>();

        Assert.Equal(new[] { "Awake p(Clone)", "OnEnable p(Clone)" }, Probe.calls);
        Assert.Same(copy.transform.Find("child"), copy.target);
        Assert.Same(copy.target, copy.targets[0]);
        Assert.Same(copy.transform, copy.targets[1]);
        Assert.NotSame(probe.own, copy.own);
        Assert.Equal(new Vector3(1, 2, 0), copy.target.position);
    }

    [Fact]
    public void DestroyedObjectsEqualNullAfterTheFrame()
    {
        GameObject go = new GameObject("d");
        Probe probe = go.AddComponent<Probe>();
        Object.Destroy(go);
        Assert.True(go != null);
        EngineLoop.Step();
        Assert.True(go == null);
        Assert.True(probe == null);
        Assert.DoesNotContain(go, EngineLoop.Objects);
    }

    [Fact]
    public void TriggerEnterIsCalledOncePerOverlapOnBothObjects()
    {
        Probe a = new GameObject("a").AddComponent<Probe>();
        a.gameObject.AddComponent<SphereCollider>();
        Probe b = new GameObject("b").AddComponent<Probe>();
        b.gameObject.AddComponent<SphereCollider>();
        b.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(20, 0, 0);

        Frames(4);
        Assert.Equal(1, a.entered);
        Assert.Equal(1, b.entered);
        b.rigidbody.velocity = Vector3.zero;
        b.transform.position = Vector3.zero;
        EngineLoop.Step();
        Assert.Equal(2, a.entered);
    }

    [Fact]
    public void MethodsNamedByStringRunPrivateBaseMethodsAndOverridesAndStopByName()
    {
        Probe.calls.Clear();
        DerivedProbe probe = new GameObject("c").AddComponent<DerivedProbe>();
        probe.Invoke("Hidden", 0f);
        probe.Invoke("Virtual", 0.05f);
        probe.Invoke("Fail", 0f);
        probe.StartCoroutine("Tick");
        EngineLoop.Step();
        Assert.Contains("Hidden", Probe.calls);
        Assert.DoesNotContain("override", Probe.calls);
        Frames(3);
        Assert.Contains("override", Probe.calls);
        Assert.DoesNotContain("base", Probe.calls);

        Probe.calls.Clear();
        Wait(0.5f);
        Assert.Equal(5, Probe.calls.FindAll(c => c == "Tick").Count);
        probe.StopCoroutine("Tick");
        Probe.calls.Clear();
        Wait(0.5f);
        Assert.DoesNotContain("Tick", Probe.calls);
        Assert.Contains("Update c", Probe.calls);
    }
}
