/*
 * Animates a Button's text color toward a target color by running four child animations, one per
 * red, green, blue and alpha channel, inside one parent Animation committed on the button. Each
 * channel animation starts from the channel's current value and writes back only its own channel.
 * The returned task becomes true from the finished callback, or false when an ArgumentException is
 * caught while building or committing.
 */
using CommunityToolkit.Maui.Core.Extensions;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Microsoft.Maui.Controls
{
    static class ColorAnimationExtensions_Button
    {
        public static Task<bool> TextColorTo(this Button element, Graphics.Color color, uint rate = 16, uint length = 250, Easing? easing = null)
        {
            ArgumentNullException.ThrowIfNull(element, nameof(element));
            ArgumentNullException.ThrowIfNull(color, nameof(color));
            if (element is not ITextStyle)
            {
                throw new ArgumentException($"Element must implement ITextStyle", nameof(element));
            }

            // A null TextColor is replaced first because each channel animation reads its start
            // value from TextColor when it is created.
            if (element.TextColor is null)
            {
                element.TextColor = Graphics.Colors.Transparent;
            }

            var animationCompletionSource = new TaskCompletionSource<bool>();

            try
            {
                var animation = new Animation();

                // Every child spans 0 to 1 of the parent, so all four channels move together; with
                // linear easing, black to white is at red 0.5 halfway.
                animation.Add(0, 1, CreateTextColorRedAnimation(element, color.Red));
                animation.Add(0, 1, CreateTextColorGreenAnimation(element, color.Green));
                animation.Add(0, 1, CreateTextColorBlueAnimation(element, color.Blue));
                animation.Add(0, 1, CreateTextColorAlphaAnimation(element, color.Alpha));

                // The method name serves as the animation handle on the element; rate is the frame
                // interval and length the duration, both in milliseconds.
                animation.Commit(element, nameof(ColorAnimationExtensions_Button.TextColorTo), rate, length, easing, (d, b) =>
                {
                    animationCompletionSource.SetResult(true);
                });

            }
            catch (ArgumentException e)
            {
                // The error is traced and the task completes false instead of faulting.
                Trace.WriteLine($"{e.GetType().Name} thrown in {typeof(ColorAnimationExtensions_Button).FullName}: {e.Message}");
                animationCompletionSource.SetResult(false);
            }

            return animationCompletionSource.Task;
        }

        internal static Animation CreateTextColorRedAnimation(Button element, float targetRed)
        {
            // The setter re-reads TextColor on every tick, so updates to the other channels made
            // in between are kept.
            return new Animation(v => element.TextColor = element.TextColor.WithRed(v), element.TextColor.Red, targetRed);
        }

        internal static Animation CreateTextColorGreenAnimation(Button element, float targetGreen)
        {
            return new Animation(v => element.TextColor = element.TextColor.WithGreen(v), element.TextColor.Green, targetGreen);
        }

        internal static Animation CreateTextColorBlueAnimation(Button element, float targetBlue)
        {
            return new Animation(v => element.TextColor = element.TextColor.WithBlue(v), element.TextColor.Blue, targetBlue);
        }

        internal static Animation CreateTextColorAlphaAnimation(Button element, float targetAlpha)
        {
            return new Animation(v => element.TextColor = element.TextColor.WithAlpha((float)v), element.TextColor.Alpha, targetAlpha);
        }
    }
}
