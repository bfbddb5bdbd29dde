namespace DyedWorld.Components
{
    using DyedWorld.Systems;
    using EasyConfig;
    using Microsoft.Xna.Framework.Audio;
    using System.Collections.Generic;
    using Xen;
    using Microsoft.Xna.Framework;
    /// <summary>
    /// CMPAudio, contains an AudioEmitter that is always in the position of the entity
    /// </summary>
	public class CMPAudio : IComponent
	{
        private AudioEmitter m_emitter;
        private Dictionary<string, string> EffectList;
        private List<Cue> cueList;

		public CMPAudio(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
		{
			m_ComponentType = ComponentType.CMPAudio;
            loadOrder = (int)ComponentLoadOrder.CMPAudio;
		}

        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            m_emitter = new AudioEmitter();
            EffectList = new Dictionary<string, string>();
            cueList = new List<Cue>();

            //subscribe to own type
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Stop updating
        /// </summary>
        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Set config
        /// </summary>
        public override void SetData(SettingsGroup cfg)
        {
            if (cfg == null)
            {
                return;
            }
            foreach (KeyValuePair<string, Setting> sets in cfg.Settings)
            {
                // Entries with the same key replace the earlier effect name.
                if (EffectList.ContainsKey(sets.Key))
                {
                    EffectList[sets.Key] = sets.Value.GetValueAsString();
                }
                else
                {
                    EffectList.Add(sets.Key, sets.Value.GetValueAsString());
                }
            }
        }

        /// <summary>
        /// play a 2D sound.
        /// </summary>
        /// <param name="effect"></param>
        public void PlaySound(string effect)
        {
            AudioSys.Instance().PlaySound(effect);
        }

        /// <summary>
        /// play 3D sound.
        /// </summary>
        /// <param name="effect"></param>
        public void Play3DSound(string effect)
        {
            // Cues stay in the list until they stop playing, and Update then drops them.
            cueList.Add(AudioSys.Instance().Play3DSound(effect, m_emitter));
        }

        /// <summary>
        /// Update position
        /// </summary>
        /// <param name="state"></param>
        public override void Update(UpdateState state)
        {
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            //get our position
            CMPPosition posComp = parent.GetComponentByType(ComponentType.CMPPosition) as CMPPosition;
            if (posComp != null)
            {
                //update position and forward
                m_emitter.Position = posComp.GetPosition();
                m_emitter.Forward = posComp.Forward;
                // Up is always world Y, whatever the entity's facing.
                m_emitter.Up = Vector3.UnitY;

                // Finished cues are dropped before Apply3D, and the list only changes when a
                // position exists.
                cueList.RemoveAll(cue => !cue.IsPlaying);
                foreach (Cue cue in cueList)
                {
                    cue.Apply3D(AudioSys.Instance().listener, m_emitter);
                }
            }
        }

        /// <summary>
        /// Save the component to config
        /// </summary>
        /// <param name="sets"></param>
        public override void Serialize(SettingsGroup sets)
        {
            foreach (KeyValuePair<string, string> e in EffectList)
            {
                sets.AddSetting(e.Key, e.Value);
            }
        }
	}
}
