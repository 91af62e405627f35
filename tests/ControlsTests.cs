/*
 * Tests the progress windows and the Slider control from Zenvodor.Controls. The ProgressForm tests
 * add weighted tasks and check the overall bar and the cancel button. The ProgressListForm test
 * checks when the window closes, and the Slider test checks that its value is clamped to the
 * range.
 */
using System;
using System.Windows.Forms;
using Xunit;
using Zenvodor.Controls;

// The progress forms are real windows; they are shown one test at a time.
[CollectionDefinition("Controls", DisableParallelization = true)]
public class ControlsCollection { }

[Collection("Controls")]
public class ControlsTests
{
    private static T Find<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    [Fact]
    public void OverallProgressWeighsEachTask()
    {
        using (var form = new ProgressForm())
        {
            form.Show();
            // Arguments are name, maximum and weight: 10 steps at weight 1, and 4 steps at weight
            // 3.
            ProgressTask half = form.AddTask("Items", 10, 1);
            ProgressTask done = form.AddTask("Icons", 4, 3.0);
            half.Value += 5;
            // Finish fills a task even when fewer steps were counted.
            done.Value = 1;
            done.Finish();
            Assert.Equal(4, done.Value);
            // (1 x 0.5 + 3 x 1) / 4
            Assert.Equal(875, Find<ProgressBar>(form, "totalBar").Value);
            // A task whose Maximum grows falls back in the overall progress.
            half.Maximum = 20;
            // 5 of 20 steps is 0.25, so (1 x 0.25 + 3 x 1) / 4 = 0.8125, which the bar shows as
            // 812.
            Assert.Equal(812, Find<ProgressBar>(form, "totalBar").Value);
        }
    }

    [Fact]
    public void CancelCountsOnlyWhileCancellingIsAllowed()
    {
        using (var form = new ProgressForm())
        {
            form.Show();
            Button cancel = Find<Button>(form, "cancelButton");
            form.CanBeCancelled = false;
            // While cancelling is not allowed, a click does not set Cancelled.
            cancel.PerformClick();
            Assert.False(form.Cancelled);
            form.CanBeCancelled = true;
            cancel.PerformClick();
            Assert.True(form.Cancelled);
        }
    }

    [Fact]
    public void ListFormClosesWhenAllTasksAreDoneUnlessManualFinish()
    {
        // ManualFinish keeps the window open after its tasks are done until Finish is called; a
        // delay of 0 closes it at once.
        var manual = new ProgressListForm { ManualFinish = true, AutoCloseDelay = 0 };
        var auto = new ProgressListForm { AutoCloseDelay = 0 };
        try
        {
            manual.Show();
            auto.Show();
            manual.AddTask("Creating new database...", 3, 1.0, false).Finish();
            ProgressTask first = auto.AddTask("Items", 2, 1.0);
            ProgressTask second = auto.AddTask("Icons", 2, 1.0, false);
            first.Finish();
            Assert.True(auto.Visible);
            second.Finish();
            // Either a closed or a hidden window counts, since either one ends it.
            Assert.True(auto.IsDisposed || !auto.Visible);
            Assert.True(manual.Visible);
            manual.Finish();
            Assert.True(manual.IsDisposed || !manual.Visible);
        }
        finally
        {
            // Disposed in finally, so a failed assert does not leave the windows open.
            manual.Dispose();
            auto.Dispose();
        }
    }

    [Fact]
    public void SliderKeepsValueWithinRange()
    {
        var slider = new Slider();
        int changes = 0;
        slider.ValueChanged += delegate { changes++; };
        slider.Minimum = 10;
        slider.Maximum = 20;
        slider.Value = 25;
        // 25 is above Maximum and becomes 20; 5 is below Minimum and becomes 10, and each change
        // raises ValueChanged once.
        Assert.Equal(20m, slider.Value);
        slider.Value = 5;
        Assert.Equal(10m, slider.Value);
        Assert.Equal(2, changes);
        // A new range clamps the value quietly: a listener with the old range must not get it.
        slider.Minimum = 30;
        Assert.Equal(30m, slider.Value);
        // Maximum is raised to the new Minimum, so the range stays valid.
        Assert.Equal(30m, slider.Maximum);
        Assert.Equal(2, changes);
        slider.Dispose();
    }
}
