/*
 * Keeps one global registry of components, keyed by IDs handed out from a counter, with each entry
 * recording the component's type and parent entity ID. CreateComponent builds the concrete class
 * for a ComponentType, attaches it to its parent entity, optionally runs its Init, and then
 * records it. GetComponentByID fetches a component back through its parent entity, and
 * RemoveComponent drops only the registry entry. Init must run before any other member, because it
 * creates the dictionary and sets the counter to 1. Parent entities are found through the
 * EntityManager singleton, which must already hold them.
 */
using System.Collections.Generic;
using DyedWorld.Systems;

namespace DyedWorld.Components
{
    public class ComponentManager
    {

        #region INIT
        /// <summary>
        /// Every caller shares this one object; its ComponentList is usable only after Init.
        /// </summary>
        public static ComponentManager Instance() { return _instance; }
        /// <summary>
        /// The static initializer builds this, so Instance never returns null even before Init
        /// runs.
        /// </summary>
        private static ComponentManager _instance = new ComponentManager();
        

        //Dictionary of ALL Components in the game including ID, type, parent and sibling IDs
        public Dictionary<int, ComponentEntry> ComponentList;

        //Counter of next ID we can use
        private int m_ComponentIDCounter;

        public PhysicsSys physSys { get; set; }

        public GraphicsSys graphSys { get; set; }


        //Initialise the Component Manager
        public void Init()
        {
            // This replaces any earlier dictionary, so calling Init again forgets every registered
            // component.
            ComponentList = new Dictionary<int, ComponentEntry>();
            // IDs start at 1 and only grow. CleanUp does not reset the counter; only Init does.
            m_ComponentIDCounter = 1;
            Logger.Instance().Log(Systems.ErrorLevel.Default, "Component Manager Initialised");

        }

        

        //Shut down the Component Manager
        public void CleanUp()
        {
            // Empties the registry but leaves the components attached to their entities, and does
            // not call their CleanUp.
            ComponentList.Clear();
            Logger.Instance().Log(Systems.ErrorLevel.Default, "Component Manager Shut Down");

        }
        #endregion

        #region UTILITY
       
        //Creates Components, registering them with the ComponentManager and adding them to relevant parent components
        //REMEMBER to add a case for each component type available.
        public bool CreateComponent(ComponentType ctype, int p_id, EasyConfig.SettingsGroup cfg = null, bool init = false)
                {
                    //make a holder component
                    IComponent component = new IComponent(m_ComponentIDCounter, p_id , null);
                    // Every branch below calls AddComponent on this entity, so p_id must name an
                    // entity the EntityManager returns; nothing is entered in ComponentList until
                    // after that call.
                    IEntity pent = EntityManager.Instance().GetEntityByID(p_id);

                    //build the component of the right type
                    switch (ctype)
                    {
                        // Each branch builds the concrete class with the ID the counter holds now
                        // and attaches it to the parent. The counter advances only at the end, so
                        // the entity and the registry see the same ID.
                        case ComponentType.CMPTest:
                            {
                                component = new CMPTest(m_ComponentIDCounter, p_id, cfg);
                                // The component is attached before Init and before registration,
                                // so if a later step throws, the entity still holds it.
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPTest2:
                            {
                                component = new CMPTest2(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPAI:
                            {
                                component = new CMPAI(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPAudio:
                            {
                                component = new CMPAudio(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPBackdrop:
                            {
                                component = new CMPBackdrop(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPBBoxDraw:
                            {
                                component = new CMPBBoxDraw(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPChildObject:
                            {
                                component = new CMPChildObject(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPColouredSprite:
                            {
                                component = new CMPColouredSprite(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPDisplayBox:
                            {
                                component = new CMPDisplayBox(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEvent:
                            {
                                component = new CMPEvent(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventAnimate:
                            {
                                component = new CMPEventAnimate(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventBucketLift:
                            {
                                component = new CMPEventBucketLift(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventCloud:
                            {
                                component = new CMPEventCloud(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventGameOver:
                            {
                                component = new CMPEventGameOver(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventGameWin:
                            {
                                component = new CMPEventGameWin(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventLevel1Bridge:
                            {
                                component = new CMPEventLevel1Bridge(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventLog:
                            {
                                component = new CMPEventLog(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventMoveCamera:
                            {
                                component = new CMPEventMoveCamera(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventMovePlayer:
                            {
                                component = new CMPEventMovePlayer(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventOrb:
                            {
                                component = new CMPEventOrb(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventPaintPot:
                            {
                                component = new CMPEventPaintPot(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventPit:
                            {
                                component = new CMPEventPit(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventTutDialogue:
                            {
                                component = new CMPEventTutDialogue(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPEventWind:
                            {
                                component = new CMPEventWind(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPFluidManager:
                            {
                                component = new CMPFluidManager(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameMusic:
                            {
                                component = new CMPGameMusic(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        // With init true, this component's Init reads the Animated setting, gives
                        // its paint timer a 10-second limit (an Interval of 10000 ms) and
                        // subscribes to the EntityManager. With init false, none of that happens
                        // until the caller runs Init.
                        case ComponentType.CMPGameState:
                            {
                                component = new CMPGameState(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        // Each CMPGameState subtype has its own branch; requesting the base
                        // CMPGameState type builds the base class, whose TimeUp does nothing.
                        case ComponentType.CMPGameStateBGEnvironment:
                            {
                                component = new CMPGameStateBGEnvironment(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStateBGObject:
                            {
                                component = new CMPGameStateBGObject(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStateEnemy:
                            {
                                component = new CMPGameStateEnemy(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStateGround:
                            {
                                component = new CMPGameStateGround(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStateLeaf:
                            {
                                component = new CMPGameStateLeaf(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStateLinkedPlatform:
                            {
                                component = new CMPGameStateLinkedPlatform(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStateOrb:
                            {
                                component = new CMPGameStateOrb(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStatePhysObject:
                            {
                                component = new CMPGameStatePhysObject(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStatePlatform:
                            {
                                component = new CMPGameStatePlatform(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStatePlayer:
                            {
                                component = new CMPGameStatePlayer(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStatePuzzle:
                            {
                                component = new CMPGameStatePuzzle(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPGameStateWaterFlower:
                            {
                                component = new CMPGameStateWaterFlower(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPInput:
                            {
                                component = new CMPInput(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPJumpSensor:
                            {
                                component = new CMPJumpSensor(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPModel:
                            {
                                component = new CMPModel(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPPaintManager:
                            {
                                component = new CMPPaintManager(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPPaintMeter:
                            {
                                component = new CMPPaintMeter(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPPaintTrigger:
                            {
                                component = new CMPPaintTrigger(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPPickup:
                            {
                                component = new CMPPickup(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPPitWind:
                            {
                                component = new CMPPitWind(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        // CMPPosition looks this type up on its parent on every update, so a
                        // CMPPhys on the same entity drives that entity's position and rotation.
                        case ComponentType.CMPPhys:
                            {
                                component = new CMPPhys(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPPhysBuffer:
                            {
                                component = new CMPPhysBuffer(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPPhysRender:
                            {
                                component = new CMPPhysRender(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        // With init true, its Init looks up its layer's depth through SettingsSys,
                        // so the Gameplay settings group must hold that layer name by then.
                        case ComponentType.CMPPosition:
                            {
                                component = new CMPPosition(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        // Requesting CMPNone explicitly gives the same class as the fallback
                        // below, but without logging an error.
                        case ComponentType.CMPNone:
                            {
                                component = new CMPNone(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPLight:
                            {
                                component = new CMPLight(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPTrigger:
                            {
                                component = new CMPTrigger(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPVideoDisp:
                            {
                                component = new CMPVideoDisp(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPWaterManager:
                            {
                                component = new CMPWaterManager(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPCheckpoint:
                            {
                                component = new CMPCheckpoint(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPDropShadow:
                            {
                                component = new CMPDropShadow(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                        case ComponentType.CMPParticleEmitter:
                            {
                                // This is the last explicit branch; a ComponentType without a
                                // branch of its own reaches the default below.
                                component = new CMPParticleEmitter(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                break;
                            }
                    
                    // An unrecognised type still gets a component, a CMPNone, plus an error log
                    // line. The entry below records the requested ctype, so ComponentList can
                    // report a type that differs from the object's class. A new ComponentType
                    // needs its own branch to be built as itself.
                    default:
                        //No component, so sort it out!
                            {
                                // CMPNone receives the caller's cfg as well, even though the type
                                // was not matched.
                                component = new CMPNone(m_ComponentIDCounter, p_id, cfg);
                                pent.AddComponent(component);
                                // The enum value is formatted by name, or as a plain number when a
                                // cast integer has no name.
                                string buf = string.Format("Component type {0} not recognised.", ctype);
                                Logger.Instance().Log(Systems.ErrorLevel.Error, buf);
                                break;
                            }
                    }

                    

                    //Construct the component
                    if (init)
                    {
                        // Runs only when init is true, after the component is attached and before
                        // it is registered. With the default of false, the caller must call Init
                        // later. If Init throws, the component stays on the entity without a
                        // registry entry, and the counter does not advance.
                        component.Init();
                    }

                    //Cleanup and Return
                    ComponentEntry entry = new ComponentEntry();
                    // For example, right after Init, creating a CMPPosition for entity 5 gives an
                    // entry with ID 1, type CMPPosition and parent 5, and the next component gets
                    // ID 2.
                    entry.m_ComponentID = m_ComponentIDCounter;
                    entry.m_ComponentType = ctype;
                    entry.m_ParentID = p_id;
                    entry.component = component;
                    // Add throws on an existing key. IDs stay unique because the counter only
                    // grows, and Init, the only place that resets it, also builds a new
                    // dictionary.
                    ComponentList.Add(entry.m_ComponentID, entry);
                    m_ComponentIDCounter++;
                    // Returns true on every path that reaches here; no path returns false.
                    return true;
                }

        public bool RemoveComponent(int c_id)
        {
            // Only the registry entry goes: the component stays attached to its parent entity and
            // its CleanUp is not called here, but GetComponentByID returns null for this ID from
            // now on.
            ComponentList.Remove(c_id);
            // True even when c_id was never registered, because the result of Remove is ignored.
            return true;
        }


        public IComponent GetComponentByID(int c_id)
        {
            // Stays null for an ID that was never created, has been removed, or whose parent is no
            // longer in EntityList.
            IComponent ret = null;
            //double check it is in the list, and double check that the entity exists
            if (ComponentList.ContainsKey(c_id) && EntityManager.Instance().EntityList.ContainsKey(ComponentList[c_id].m_ParentID))
            {
                // The result is whatever the parent entity returns for this ID, not the component
                // stored in the registry entry.
                return EntityManager.Instance().GetEntityByID(ComponentList[c_id].m_ParentID).GetComponentByID(c_id);
            }
            else
            {
                return ret;
            }
        }

        #endregion
    }
}
