using System;

namespace Elleza.Xna.Animation
{
    /// <summary>
    /// Represents a method that will run when an animation event has 
    /// been triggered.
    /// </summary>
    /// <param name="sender">The animation raising the event.</param>
    /// <param name="e">Arguments passed to the handler.</param>
    public delegate void AnimationEventHandler(Object sender, EventArgs e);
}
