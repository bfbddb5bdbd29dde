/*
 * A HUD component for the player. Init loads a background, a shader-driven paint bar and two digit
 * sprites, gives them one shared alpha-blend state and registers them with GraphicsSys. Each
 * Update turns the paint level of the parent's CMPGameStatePlayer into the shader's angle, and the
 * global pickup count into a two-digit display. CleanUp removes the four UI items and the
 * subscription.
 */
using System;
using DyedWorld.Systems;
using DyedWorld.Components;
using Xen;
using Xen.Camera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen.Ex.Graphics2D;
using Dyed_World_Game_Library.Shaders.PainterMeter;

namespace DyedWorld
{
    namespace Components
    {
        class CMPPaintMeter : IComponent
        {
            TexturedElement uiBack, pickupNoA, pickupNoB;
            ShaderElement bar;
            Texture2D uiBackTex, paintBar;
            float scaler ;
            Texture2D[] numbers;
            PaintMeter pmShader;

            public CMPPaintMeter(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
                : base(c_id, p_id, cfg)
            {
                m_ComponentType = ComponentType.CMPPaintMeter;
                loadOrder = (int)ComponentLoadOrder.CMPPaintMeter;
            }

            public override void Init()
            {
                // Holds ten digit textures, indexed by the digit value 0–9.
                numbers = new Texture2D[10];
                uiBackTex = ContentSys.Instance().GetTexture("HUD_BG");
                paintBar = ContentSys.Instance().GetTexture("HUD_BAR");
                scaler = 0.7f;

                // The background is 80% of the texture's width and full height, both scaled by
                // 0.7. For example, a 200×100 texture gives 112×70.
                uiBack = new TexturedElement(uiBackTex, new Vector2((uiBackTex.Width*0.8f)*scaler, uiBackTex.Height*scaler));
                pmShader = new PaintMeter();
                pmShader.TextureMap = paintBar;
                pmShader.Center = new Vector2(.521f, .4053f);
                pmShader.Angle = MathHelper.PiOver2;
                bar = new ShaderElement(pmShader, new Vector2(paintBar.Width * 0.8f*scaler, paintBar.Height*scaler));
                // One blend state, with alpha blending enabled, is applied to the background, the
                // bar and both digit sprites.
                var alphaB = uiBack.AlphaBlendState;
                alphaB.Enabled = true;
                alphaB.SetToAlphaBlending();

                uiBack.AlphaBlendState = alphaB;
                bar.AlphaBlendState = alphaB; 

                for (int i = 0; i <= 9; i++)
                {
                    numbers[i] = ContentSys.Instance().GetTexture("HUD Numbers/" + i);
                }

                // Both digit sprites start on the zero texture at 45% of the scaled size. They sit
                // at x=100 (tens) and x=120 (units).
                pickupNoA = new TexturedElement(numbers[0], new Vector2(numbers[0].Width * scaler * 0.45f, numbers[0].Height * scaler * 0.45f));
                pickupNoB = new TexturedElement(numbers[0], new Vector2(numbers[0].Width * scaler * 0.45f, numbers[0].Height * scaler * 0.45f));
                pickupNoA.Position = new Vector2(100, 0f);
                pickupNoB.Position = new Vector2(120, 0f);
                pickupNoA.AlphaBlendState = alphaB;
                pickupNoB.AlphaBlendState = alphaB;

                GraphicsSys.Instance().AddUIItem(uiBack);
                GraphicsSys.Instance().AddUIItem(bar);
                GraphicsSys.Instance().AddUIItem(pickupNoA);
                GraphicsSys.Instance().AddUIItem(pickupNoB);
                EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPPaintMeter);
            }

            public override void Update(UpdateState state)
            {
                CMPGameStatePlayer gs = parent.GetComponentByType(ComponentType.CMPGameStatePlayer) as CMPGameStatePlayer;
                if (gs != null)
                {
                    // Maps the paint level to a shader angle: level/400 of a full turn, minus a
                    // quarter turn. Level 0 gives −π/2, 100 gives 0, 200 gives π/2 and 400 gives
                    // 3π/2. With no player game state on the parent, the angle keeps its last
                    // value.
                    pmShader.Angle = (gs.GetPaintLevel() / 400f) * (float)(Math.PI*2) - (float)(Math.PI / 2);
                }


                // Only the last two digits are shown. For 37, tens is 3 and units is 7. For 137,
                // tens is 13 % 10 = 3 and units is (137 − 30) % 10 = 7, so it reads "37".
                int pickupsNum = GamePlaySys.Instance().PickupsPickuped();
                int tensDigit = (pickupsNum / 10) % 10;
                int unitsDigit = pickupsNum - (tensDigit * 10);
                unitsDigit = unitsDigit % 10;
                pickupNoB.Texture = numbers[unitsDigit];
                // Size is recomputed from each digit's own texture, because digit images can
                // differ in width.
                pickupNoB.Size = new Vector2(numbers[unitsDigit].Width * scaler * 0.45f, numbers[unitsDigit].Height * scaler * 0.45f);
                pickupNoA.Texture = numbers[tensDigit];
                pickupNoA.Size = new Vector2(numbers[tensDigit].Width * scaler * 0.45f, numbers[tensDigit].Height * scaler * 0.45f);
            }

            public override void CleanUp()
            {
                GraphicsSys.Instance().RemoveUIItem(uiBack);
                GraphicsSys.Instance().RemoveUIItem(bar);
                GraphicsSys.Instance().RemoveUIItem(pickupNoA);
                GraphicsSys.Instance().RemoveUIItem(pickupNoB);
                EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPPaintMeter);
            }
        }
    }
}
