// Stand-in for the XamlFlair.WPF package (XAML animations), written for this project from the
// way winSplash.xaml.cs uses it on the notification bell: SetIterationBehavior, then SetPrimary.
// The animation is a plain DoubleAnimationUsingKeyFrames on a RotateTransform of the element.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace XamlFlair
{
    /// <summary>
    /// Attached properties that start an animation on an element.
    /// </summary>
    public static class Animations
    {
        public static readonly DependencyProperty PrimaryProperty =
            DependencyProperty.RegisterAttached("Primary", typeof(CompoundSettings), typeof(Animations),
                new PropertyMetadata(null, OnAnimationChanged));

        public static readonly DependencyProperty IterationBehaviorProperty =
            DependencyProperty.RegisterAttached("IterationBehavior", typeof(IterationBehavior), typeof(Animations),
                new PropertyMetadata(IterationBehavior.Once, OnAnimationChanged));

        public static CompoundSettings GetPrimary(DependencyObject element)
        {
            return (CompoundSettings)element.GetValue(PrimaryProperty);
        }

        /// <summary>
        /// Sets the element's animation and starts it at once; null stops it.
        /// </summary>
        public static void SetPrimary(DependencyObject element, CompoundSettings value)
        {
            element.SetValue(PrimaryProperty, value);
        }

        public static IterationBehavior GetIterationBehavior(DependencyObject element)
        {
            return (IterationBehavior)element.GetValue(IterationBehaviorProperty);
        }

        /// <summary>
        /// Sets how often the element's animation runs; a running animation starts again with it.
        /// </summary>
        public static void SetIterationBehavior(DependencyObject element, IterationBehavior value)
        {
            element.SetValue(IterationBehaviorProperty, value);
        }

        private static void OnAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
            {
                return;
            }

            RotateTransform rotate = element.RenderTransform as RotateTransform;
            CompoundSettings settings = GetPrimary(element);
            if (settings == null || settings.Rotation == 0)
            {
                // Stops a rotation this class started.
                if (rotate != null && !rotate.IsFrozen)
                {
                    rotate.BeginAnimation(RotateTransform.AngleProperty, null);
                }

                return;
            }

            if (rotate == null || rotate.IsFrozen)
            {
                rotate = new RotateTransform();
                element.RenderTransform = rotate;
                element.RenderTransformOrigin = new Point(0.5, 0.5);
            }

            TimeSpan duration = TimeSpan.FromMilliseconds(Math.Max(settings.Duration, 1));
            DoubleAnimationUsingKeyFrames swing = new DoubleAnimationUsingKeyFrames();
            swing.Duration = duration;
            swing.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromPercent(0)));
            swing.KeyFrames.Add(new LinearDoubleKeyFrame(settings.Rotation, KeyTime.FromPercent(0.25)));
            swing.KeyFrames.Add(new LinearDoubleKeyFrame(-settings.Rotation, KeyTime.FromPercent(0.75)));
            swing.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromPercent(1)));
            swing.RepeatBehavior = GetIterationBehavior(element) == IterationBehavior.Forever
                ? RepeatBehavior.Forever
                : new RepeatBehavior(1);
            rotate.BeginAnimation(RotateTransform.AngleProperty, swing);
        }
    }
}
