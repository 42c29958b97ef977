using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Maybe;

namespace GaldeRex.Coroutines {
/// <summary>
/// Tracks at most one coroutine it started, held in the coroutine slot; is_running only reflects
/// that slot, so coroutines started on mono by other means are not seen.
/// </summary>
public class CoroutineRunner {
    protected MonoBehaviour mono { get; private set; }
    protected Maybe<Coroutine> coroutine { get; private set; } = new Maybe<Coroutine>();

    /// <summary> Returns whether the MonoBehaviour attached to this instance is currently running a coroutine (this will return false whether or not on the next frame the coroutine is being played). </summary>
    public virtual bool is_running {
        get {
            return coroutine.is_some;
        }
    }

    /// <summary>
    /// Simple coroutine runner; takes in a MonoBehaviour that is attached to this script and hands off coroutines to it's native runner.
    /// </summary>
    /// <param name="_mono"> A MonoBehaviour that is attached to this script. Cannot be null and cannot be defaulty. </param>
    public CoroutineRunner(MonoBehaviour _mono)
    {
        mono = _mono;
    }

    /// <summary>
    /// Simple coroutine runner.
    /// </summary>
    /// <param name="_coroutine"> Coroutine to play. </param>
    public void run(IEnumerator _coroutine)
    {
        // The old coroutine is stopped before the slot is overwritten; without this it would keep
        // running with nothing left holding a reference to stop it.
        stop();
        runWithoutStopping(_coroutine);
    }

    /// <summary>
    /// Simple coroutine runner to run a coroutine if it isn't already running.
    /// </summary>
    /// <param name="_coroutine"> Coroutine to play if one isn't already running, otherwise it is not played. </param>
    public void runIfNot(IEnumerator _coroutine)
    {
        // Only this runner's slot is checked, so this does nothing while any coroutine started
        // through this runner is still tracked.
        if (coroutine.is_some) { return; }
        runWithoutStopping(_coroutine);
    }

    /// <summary>
    /// Simple coroutine runner.
    /// </summary>
    /// <param name="_coroutine"> Coroutine to play beside other playing coroutines. </param>
    public virtual void runWithoutStopping(IEnumerator _coroutine)
    {
        // The enumerator is wrapped so coroutineEnded runs when it finishes, which is what empties
        // the slot for a normal finish.
        coroutine = CoroutineLibrary.start(_coroutine.addCallback(coroutineEnded), mono).maybe();
    }

    /// <summary> Forces this object to stop playing a coroutine. </summary>
    public virtual void stop()
    {
        // Calling stop with nothing tracked is a no-op.
        if (!coroutine.is_some) { return; }
        CoroutineLibrary.stop(coroutine.value, mono);
        // Emptied here directly so is_running reads false as soon as stop returns.
        coroutine = new Maybe<Coroutine>();
    }

    /// <summary> Function called whenever a coroutine ends in one way or another (external stoppage or conclusion). </summary>
    protected virtual void coroutineEnded()
    {
        // Reached through the callback attached in runWithoutStopping; subclasses override this to
        // chain behaviour after base clears the slot.
        coroutine = new Maybe<Coroutine>();
    }
}

/// <summary>
/// Tracks a set of coroutines in addition to the single base slot; stop clears both.
/// </summary>
public class MultiCoroutineRunner : CoroutineRunner {
    HashSet<Coroutine> running_coroutines = new HashSet<Coroutine> { };

    /// <summary>
    /// Returns whether the MonoBehaviour attached to this instance is currently running a coroutine or any amount of coroutines
    /// (this will return false whether or not on the next frame a coroutine is being played).
    /// </summary>
    public override bool is_running {
        get {
            return base.is_running || running_coroutines.Count > 0;
        }
    }

    public MultiCoroutineRunner(MonoBehaviour _mono) : base(_mono) {}

    /// <summary>
    /// Simple coroutine runner.
    /// </summary>
    public void run(params IEnumerator[] _coroutines)
    {
        // With no coroutines the call returns before stop, so anything already running keeps
        // running.
        if (_coroutines.Length == 0) {
            Debug.LogWarning("Trying to play 0 coroutines!");
            return;
        }

        // Stops the base slot and every tracked coroutine before the new batch starts, so only
        // this batch remains tracked.
        stop();

        foreach (IEnumerator coroutine in _coroutines) {
            // I really dislike this, I need some way of getting the Coroutine started on the same frame so I can know it when it removes itself upon completion of coroutine
            Coroutine running = null;
            // The lambda captures the variable, not its value, so Remove sees the Coroutine
            // assigned here as long as the callback fires after start returns. It is declared
            // inside the loop so each coroutine removes its own handle.
            running = CoroutineLibrary.start(coroutine.addCallback(() => { running_coroutines.Remove(running); }), mono);
            running_coroutines.Add(running);
        }
    }

    /// <summary> Forces this coroutine runner to stop playing all coroutines that it started in the past (includes coroutines from base class). </summary>
    public override void stop() {
        base.stop(); // handles the coroutine with singular runner
        // The set is only cleared after the loop, because changing a HashSet while enumerating it
        // throws.
        foreach (var coroutine in running_coroutines) { // handles all currently running coroutines
            CoroutineLibrary.stop(coroutine, mono);
        }
        running_coroutines.Clear();
    }
}

/// <summary>
/// Single-slot runner with a FIFO queue and one optional callback. A unique callback is dropped
/// after it fires once or when stop runs; a non-unique one fires for every later coroutine end.
/// </summary>
public class AdvancedCoroutineRunner : CoroutineRunner {
    private bool unique_callback;
    private Maybe<Action> callback = new Maybe<Action>();
    private Queue<IEnumerator> coroutine_queue = new Queue<IEnumerator>();

    /// <summary>
    /// For basically every practical use of a coroutine you would ever need, this will likely satisfy every use case you will need.
    /// This coroutine runner has a queue of coroutines to play once it's done playing it's singular current coroutine that it may run at a time.
    /// It also allows you to chain callbacks onto coroutines (not coroutine runners, all of which will behave slightly differently).
    /// </summary>
    /// <param name="_mono"> A MonoBehaviour that is attached to this script. Cannot be null and cannot be defaulty. </param>
    public AdvancedCoroutineRunner(MonoBehaviour _mono) : base(_mono) {}


    /// <summary>
    /// is_running checks only the single slot, so this starts immediately whenever that slot is
    /// empty, even if the queue holds entries.
    /// </summary>
    public void runOrQueue(IEnumerator _coroutine) {
        if (!is_running) {
            run(_coroutine);
        }
        else {
            queue(_coroutine);
        }
    }

    /// <summary>
    /// Adds a coroutine to the end of a queue of coroutines, all of which will be played in order the moment the current coroutine ends it's process.
    /// </summary>
    /// <param name="_coroutines"> The coroutines to be played after the current coroutine, in order of input. </param>
    public void queue(params IEnumerator[] _coroutines) {
        // Only enqueues in argument order; nothing starts here. Entries are started by checkQueue
        // after a coroutine ends or after stopAndContinue.
        for (int i = 0; i < _coroutines.Length; i++) {
            coroutine_queue.Enqueue(_coroutines[i]);
        }
    }

    /// <summary>
    /// Runs the coroutine just as coroutine controller's run does with an addCallback immediately chained on.
    /// </summary>
    public void run(IEnumerator _coroutine, Action _callback) {
        // The callback must be set after run, because run calls the overridden stop, which would
        // discard a unique callback set beforehand.
        run(_coroutine);
        addCallback(_callback);
    }

    /// <summary> Adds a callback for whenever a coroutine ends - is retained for how many coroutines the callback is provided for. </summary>
    public void addCallback(Action _callback, bool _is_unique = true) {
        // Replaces any previous callback; only one is held at a time.
        unique_callback = _is_unique;
        callback = _callback.maybe();
    }

    /// <summary> Resets callback to empty. </summary>
    public void resetCallback() {
        unique_callback = true;
        callback = new Maybe<Action>();
    }


    /// <summary> Forces this coroutine runner to stop playing any coroutines boolean parameter on whether to do callback before stopping. </summary>
    public void stopAndContinue(bool _do_callback = false) {
        // base.stop rather than the override, so the callback is still present for the optional
        // call below.
        base.stop();
        if (callback.is_some) {
            if (_do_callback)
                callback.value();
            if (unique_callback) {
                callback = new Maybe<Action>();
            }
        }
        // Starts the next queued coroutine, if any, once the current one is stopped.
        checkQueue();
    }

    //
    // BY EXTENSION crr = control runner; it has fallen within crr's responsibility to handle immediate coroutine callbacks and continue onto the next coroutine in the queue.
    //

    /// <summary> Forces this coroutine runner to stop playing any coroutines that it started in the past. </summary>
    public override void stop() {
        base.stop();
        // A non-unique callback survives stop and will fire for later coroutines.
        if (unique_callback && callback.is_some) {
            callback = new Maybe<Action>();
        }
    }

    /// <summary> Function called in crr's context whenever a coroutine ends - regardless of base implementation or otherwise. </summary>
    protected override void coroutineEnded() {
        // The slot is emptied first so the callback sees is_running as false and checkQueue's run
        // has nothing to stop.
        base.coroutineEnded();
        if (callback.is_some) {
            // Runs before the next queued coroutine starts.
            callback.value();
            if (unique_callback) {
                callback = new Maybe<Action>();
            }
        }
        checkQueue();
    }

    /// <summary> Checks the coroutine queue for new coroutines to play. </summary>
    private void checkQueue() {
        if (coroutine_queue.Count <= 0) { return; }
        // run calls stop, which drops a unique callback; a non-unique one stays attached to the
        // dequeued coroutine.
        run(coroutine_queue.Dequeue());
    }
}
} // namespace GaldeRex.Coroutines
