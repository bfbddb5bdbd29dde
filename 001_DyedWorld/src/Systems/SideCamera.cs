/*
 * Side-view camera that eases its x, height and z distance toward target values. Each Update
 * covers a fixed fraction of the remaining gap. Move, Zoom and the SetX, SetY and SetZ methods
 * only change the targets, and UpdateCamera turns the smoothed values into a LookAt along viewDir.
 * Targets for zoom and height come from the "Camera" settings section when present, while the
 * current values start at 100 and 3, so the camera glides from those.
 */
using System;
using Microsoft.Xna.Framework;
using Xen.Camera;

namespace DyedWorld.Systems
{
    public class SideCamera : UpdatableCamera
    {
        Vector3 Position;
        Vector3 viewDir;
        float horizontal;
        float zoom;
        float height;

        float targetHorz;
        float targetZoom;
        float targetHeight;
        float cameraSpeed;

        public SideCamera() : base()
        {
            viewDir = new Vector3( 0, 0, -1 );
            horizontal = 0;
            targetHorz = horizontal;
            zoom = 100.0f;
            targetZoom = zoom;
            height = 3;
            targetHeight = height;
            cameraSpeed = 0.1f;
            EasyConfig.SettingsGroup cfg = SettingsSys.Instance().GetSection("Camera");
            if ( cfg != null )
            {
                if ( cfg.Settings.ContainsKey( "ZoomBase" ) ) { targetZoom = cfg.Settings[ "ZoomBase" ].GetValueAsFloat(); }
                if ( cfg.Settings.ContainsKey( "HeightBase" ) ) { targetHeight = cfg.Settings[ "HeightBase" ].GetValueAsFloat(); }
            }

            UpdateCamera();
        }

        public void SetViewDir( Vector3 dir )
        {
            viewDir = dir;
        }

        public void SetX( float xpos )
        {
            targetHorz = xpos;
        }

        public void SetY( float ypos )
        {
            targetHeight = ypos;
        }

        public void SetZ( float zpos )
        {
            targetZoom = zpos;
        }

        public float GetCameraSpeed()
        {
            return cameraSpeed;
        }

        public void SetCameraSpeed( float spd )
        {
            cameraSpeed = spd;
        }

        private void UpdateCamera()
        {
            // Exponential easing. With zoom 100, targetZoom 50 and speed 0.1, successive updates
            // give 95, then 90.5, and so on. A speed of 1 snaps to the target at once, and 0
            // freezes the camera.
            horizontal += (targetHorz - horizontal) * cameraSpeed;
            height += (targetHeight - height) * cameraSpeed;
            zoom += (targetZoom - zoom) * cameraSpeed;

            Position.X = horizontal;
            Position.Y = height;
            Position.Z = zoom;

            // The camera sits at Position and looks at Position + viewDir, so it always faces
            // along viewDir whatever its position.
            LookAt( Position + viewDir, Position, Vector3.Up );
        }

        public override void Update(Xen.UpdateState state)
        {
            UpdateCamera();
        }

        public override void Move(Vector2 delta)
        {
            targetHorz += delta.X;
            targetHeight += delta.Y;
        }

        public override void Zoom(float dir)
        {
            // Each step scales the target by 0.9 when dir > 0 and by 1.1 otherwise. Example: 0.1
            // becomes 0.09, and the clamp below then raises it back to 0.1.
            if ( dir > 0 ) { targetZoom -= targetZoom * 0.1f; }
            else { targetZoom += targetZoom * 0.1f; }
            if ( Math.Abs( targetZoom ) == 0.0f ) { targetZoom = 0.1f; }
            else
            {
                // Keeps the sign but raises the magnitude to 0.1, so repeated zooming in never
                // reaches zero.
                if ( Math.Abs( targetZoom ) < 0.1f ) { targetZoom = targetZoom / Math.Abs( targetZoom ) * 0.1f; }
            }
        }
    }
}
