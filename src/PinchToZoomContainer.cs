/*
 * Lets the user pinch-zoom the Content view, scaling it from its top-left corner and shifting it
 * so the zoom follows the pinch point. The scale never drops below 1, and translation stays within
 * the overflow. A single pinch recognizer drives OnPinchUpdated, and the fields carry scale and
 * offset from one gesture to the next.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace AlvoNix
{
    public class PinchToZoomContainer : ContentView
    {
        private double xOffset = 0;
        private double yOffset = 0;
        private double currentScale = 1;
        private double startScale = 1;

        public PinchToZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                // Content must be set before a pinch starts; the anchor at 0,0 makes the
                // translation below solely responsible for positioning.
                startScale = Content.Scale;
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }
            if (e.Status == GestureStatus.Running)
            {
                // Example: with startScale 1, currentScale 1 and e.Scale 1.2, the result is 1.2;
                // Math.Max keeps it at 1 or more.
                currentScale += (e.Scale - 1) * startScale;
                currentScale = Math.Max(1, currentScale);
                double renderedX = Content.X + xOffset;
                double deltaX = renderedX / Width;
                double deltaWidth = Width / (Content.Width * startScale);
                double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;
                double renderedY = Content.Y + yOffset;
                double deltaY = renderedY / Height;
                double deltaHeight = Height / (Content.Height * startScale);
                double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;
                double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);
                // With Content.Width 300 at scale 1.2, the allowed range is -60 to 0, the width
                // that overflows the view.
                Content.TranslationX = targetX.Clamp(-Content.Width * (currentScale - 1), 0);
                Content.TranslationY = targetY.Clamp(-Content.Height * (currentScale - 1), 0);
                Content.Scale = currentScale;
            }
            if (e.Status == GestureStatus.Completed)
            {
                // Only Completed stores the offsets, so the next gesture starts from this
                // translation.
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
            }
        }
    }
}
