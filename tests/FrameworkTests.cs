using System.Collections.Generic;
using Framework;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class FrameworkTests
{
    [Fact]
    public void ObjectPoolHandsBackWhatWasReturnedAndRunsItsHooks()
    {
        List<string> calls = new List<string>();
        ObjectPool pool = new ObjectPool(() => new object(), o => calls.Add("destroy"), o => calls.Add("enabled"), o => calls.Add("disabled"));
        object first = pool.Get();
        pool.Remove(first);
        Assert.Same(first, pool.Get());
        Assert.NotSame(first, pool.Get());
        pool.Clear(true);
        // Trace: Get creates first (enabled), Remove (disabled), Get hands first back (enabled),
        // Get creates a new one (enabled), then Clear(true) destroys both, although neither was
        // returned.
        Assert.Equal(new[] { "enabled", "disabled", "enabled", "enabled", "destroy", "destroy" }, calls);

        // All three hooks may be null, and the pool still works after Clear.
        ObjectPool bare = new ObjectPool(() => new object(), null, null, null);
        bare.Remove(bare.Get());
        bare.Clear(true);
        Assert.NotNull(bare.Get());
    }

    [Fact]
    public void EventSystemGivesTheMessageToEachHandlerOfItsIdOnly()
    {
        List<string> got = new List<string>();
        EventSystem.Register(1001, msg => got.Add("a" + msg));
        EventSystem.Register(1001, msg => got.Add("b" + msg));
        EventSystem.Register(1002, msg => got.Add("other" + msg));
        EventSystem.Broadcast(1001, 7);
        EventSystem.Broadcast(1003);
        Assert.Equal(new[] { "a7", "b7" }, got);
    }

    [Fact]
    public void TimersFireAfterTheirDelayRepeatUntilStoppedAndNeverAfterStop()
    {
        int once = 0, repeated = 0, stopped = 0;
        TimerSystem.Start(o => once++, false, 0.1f);
        TimerObject repeating = TimerSystem.Start(o => repeated++, false, 0, 0.1f, -1);
        TimerSystem.Start(o => stopped++, false, 0.05f).Stop(false);
        // After four frames of 0.02 s (0.08 s) the 0.1 s one-shot has not fired, and the repeating
        // timer with no delay has fired once.
        for (int i = 0; i < 4; i++)
        {
            Time.Frame(0.02f);
        }
        Assert.Equal(0, once);
        Assert.Equal(1, repeated);
        for (int i = 0; i < 8; i++)
        {
            Time.Frame(0.02f);
        }
        repeating.Stop();
        for (int i = 0; i < 20; i++)
        {
            Time.Frame(0.02f);
        }
        // After twelve frames (0.24 s) the one-shot has fired once; the repeating timer fired at
        // 0, 0.1 and 0.2 s before Stop, and the timer stopped at once never fires.
        Assert.Equal(1, once);
        Assert.Equal(3, repeated);
        Assert.Equal(0, stopped);
    }
}
