/*
 * Loads, saves and unloads levels, each made of two config files: entity definitions and level
 * data. Init reads LevelData/LevelList.ini and registers each level named in its Levels group.
 * LoadLevel unloads any current level and then creates the chosen level's entities through the
 * entity manager. LoadLevelFile and SaveLevel work from a .level marker file whose path, without
 * the extension, is also the folder holding LevelData.ini and LevelEntities.ini. UnloadLevel
 * destroys all entities and reinitialises the physics system.
 */
using System;
using System.Collections.Generic;
using DyedWorld.Components;



namespace DyedWorld.Systems
{
    public class LevelLoader
    {
        static LevelLoader _instance = new LevelLoader();


        EasyConfig.ConfigFile LevelMasterFile;

        /// <summary>
        /// Levels by name; Init fills it, and LoadLevelFile adds or replaces entries.
        /// </summary>
        Dictionary<string, Level> LevelList;

        /// <summary>
        /// True between a successful LoadLevel and the next UnloadLevel; LoadLevel checks it to
        /// unload first.
        /// </summary>
        bool LevelLoaded;

        String currentLevel;

        public static LevelLoader Instance()
        {
            return _instance;
        }


        public void Init()
        {

            Logger.Instance().Log( ErrorLevel.Default, "Initialising Level Loader");

            LevelMasterFile = new EasyConfig.ConfigFile("LevelData/LevelList.ini");
            
            Logger.Instance().Log(ErrorLevel.Loading, "Level master file loaded");

            LevelList = new Dictionary<string, Level>();

            Level l;
            foreach (KeyValuePair<string, EasyConfig.Setting> kvp in LevelMasterFile.SettingGroups["Levels"].Settings)
            {
                l = new Level();
                l.m_LevelName = kvp.Value.GetValueAsString();
                // Each level's files sit in a folder named after it; level Pit reads
                // LevelData/Pit/LevelEntities.ini and LevelData/Pit/LevelData.ini.
                l.m_LevelEntitiesFile = new EasyConfig.ConfigFile(String.Format("LevelData/{0}/LevelEntities.ini", l.m_LevelName));
                l.m_LevelDataFile = new EasyConfig.ConfigFile(String.Format("LevelData/{0}/LevelData.ini", l.m_LevelName));
                // Two settings naming the same level make Dictionary.Add throw.
                LevelList.Add(l.m_LevelName, l);

                Logger.Instance().Log(ErrorLevel.Loading, String.Format("Level {0} data files loaded.", l.m_LevelName));
            }

            LevelLoaded = false;

            Logger.Instance().Log(ErrorLevel.Default, "Level Loader Initialised");
        
        }

        public void Shutdown()
        {
            UnloadLevel();
            Logger.Instance().Log(ErrorLevel.Default, "Level Loader Shut Down");
        }

        public bool IsLevelLoaded()
        {
            return LevelLoaded;
        }

        public bool LoadLevel( string lvl )
        {
            bool ret = false;
            if (LevelLoaded)
            {
                // The old level is torn down before the new one loads, even if the new load then
                // fails.
                UnloadLevel();
            }

            string debugMessage = String.Format("Loading Level {0}.", lvl);
            Logger.Instance().Log(ErrorLevel.Loading, debugMessage);

            // The name must already be in LevelList, since the indexer throws on an unknown key.
            // currentLevel changes only on success.
            if (LoadEntities(LevelList[lvl]))
            {
                ret = true;
                LevelLoaded = true;
                debugMessage = String.Format("Level {0} loaded.", lvl);
                Logger.Instance().Log(ErrorLevel.Default, debugMessage);
                Logger.Instance().Log(ErrorLevel.Loading, debugMessage);
                currentLevel = lvl;
            }
            return ret;
        }

        public bool LoadLevelFile(string fileName)
        {
            Logger l = Logger.Instance();
            l.Log(ErrorLevel.Loading, "Starting to manually load level: " + fileName);
            // The checks run in order: the marker exists, it ends in .level, the name parses, then
            // both data files exist. The first failure is logged and returns false.
            if( !System.IO.File.Exists( fileName ) )
            {
                l.Log(ErrorLevel.Loading, "Loading Failed: Level marker file does not exist");
                return false;
            }
            if( !fileName.EndsWith(".level") )
            {
                l.Log(ErrorLevel.Loading, "Loading Failed: Level marker file not correct type");
                return false;
            }

            // For example, /ab/Pit.level gives slashpos 4 and nameLength 3, so the level name is
            // "Pit". Its data files are read from /ab/Pit/.
            int slashpos = fileName.LastIndexOf("/")+1;
            int nameLength = fileName.LastIndexOf(".") - slashpos;
            if( slashpos == -1 || nameLength == -1)
            {
                l.Log(ErrorLevel.Error, "Could not parse filename to retrieve level name");
                return false;
            }

            String levelName = fileName.Substring(slashpos, nameLength );


            String justPath = fileName.Substring(0, fileName.LastIndexOf("."))+"/" ;

            String levelDataFile = justPath + "LevelData.ini";
            String levelEntityFile = justPath + "LevelEntities.ini";
            

            if( !System.IO.File.Exists( levelDataFile ) )
            {
                l.Log(ErrorLevel.Loading, "Loading Failed: Level Data file does not exist");
                return false;
            }
            if( !System.IO.File.Exists( levelEntityFile ) )
            {
                l.Log(ErrorLevel.Loading, "Loading Failed: Entity data file does not exist");
                return false;
            }

            Level tempLevel = new Level();
            tempLevel.m_LevelName = levelName;
            tempLevel.m_LevelDataFile = new EasyConfig.ConfigFile(levelDataFile);
            tempLevel.m_LevelEntitiesFile = new EasyConfig.ConfigFile(levelEntityFile);
            l.Log(ErrorLevel.Loading, "Loading level "+levelName+" entities");

            // Indexer assignment replaces any earlier entry of the same name, so loading a marker
            // again reads its files afresh.
            LevelList[levelName] = tempLevel;

            // true is returned once the files are read, whatever LoadLevel reports.
            LoadLevel(levelName);

            return true;
        }


        public bool LoadEntities( Level lvl )
        {
             bool ret = false;
            String debugMessage;

            EntityManager em = EntityManager.Instance();
            EasyConfig.ConfigFile eFile = lvl.m_LevelEntitiesFile;

            EasyConfig.SettingsGroup entities = null;
            // The LevelEntities group lists entity names, and each name points to a further group
            // holding that entity's settings, including its Type.
            eFile.SettingGroups.TryGetValue("LevelEntities", out entities);

            if (entities == null)
            {
                return false;
            }


            foreach (EasyConfig.Setting entitySet in entities.Settings.Values)
            {
                String eName = entitySet.GetValueAsString();
                EasyConfig.SettingsGroup entityConfig = null;
                eFile.SettingGroups.TryGetValue( eName, out entityConfig );

                // A missing group or Type stops the load at once with false, and entities created
                // so far are left in place.
                if( null == entityConfig )
                {
                    return false;
                }

                EasyConfig.Setting type = null;
                entityConfig.Settings.TryGetValue("Type", out type);

                if(null == type )
                {
                    return false;
                }

                // A name already in use is refused, and then no entity of this name was added.
                if (em.LoadEntity(type.GetValueAsString(), eName, eFile))
                    em.EntityList[em.EntityList.Count].SetEntityname( eName );

                debugMessage = String.Format("Loading entity {0} into level {1}.", eName, lvl.m_LevelName);
                Logger.Instance().Log(ErrorLevel.Loading, debugMessage);
                }
            // The result is true even when LoadEntity turned some entities down.
            ret = true;
            return ret;
        }

        public bool SaveLevel(String fileName)
        {
            Logger l = Logger.Instance();
            l.Log(ErrorLevel.Default, "Saving level to filename: " + fileName);
            // Uses the same name and folder rules as LoadLevelFile, but creates the folder when it
            // is missing.
            if (!fileName.EndsWith(".level"))
            {
                l.Log(ErrorLevel.Error, "Saving Failed, filename does not end with .level");
                return false;
            }
            int slashpos = fileName.LastIndexOf("/") + 1;
            int nameLength = fileName.LastIndexOf(".") - slashpos;
            if (slashpos == -1 || nameLength == -1)
            {
                l.Log(ErrorLevel.Error, "Could not parse filename to retrieve level name");
                return false;
            }

            String levelName = fileName.Substring(slashpos, nameLength);


            String justPath = fileName.Substring(0, fileName.LastIndexOf(".")) + "/";
            
            if( !System.IO.Directory.Exists( justPath ) )
            {
                    try
                    {
                        System.IO.Directory.CreateDirectory( justPath );
                    }
                    catch
                    {
                        l.Log(ErrorLevel.Error, "Level directory does not exist and is not creatable");
                        return false;
                    }
                
            }

            // levelData is saved with no groups added; only the entity file gets content.
            EasyConfig.ConfigFile levelData = new EasyConfig.ConfigFile();
            EasyConfig.ConfigFile levelEntities = new EasyConfig.ConfigFile();
            String levelDataFile = justPath + "LevelData.ini";
            String levelEntityFile = justPath + "LevelEntities.ini";

            Dictionary<int, IEntity> eList = EntityManager.Instance().EntityList;

            levelEntities.AddSettingsGroup("LevelEntities");

            // Entity keys are numbered from 1: Entity1, Entity2 and so on.
            int counter = 1;

            List<IEntity> entities = new List<IEntity>(eList.Values);

            // Entities are written left to right by position X. Entities without a position
            // compare equal to every other, so their place in the order is not fixed.
            entities.Sort(delegate(IEntity one, IEntity two)
            {
                IComponent onePos = one.GetComponentByType(ComponentType.CMPPosition);
                IComponent twoPos = two.GetComponentByType(ComponentType.CMPPosition);
                if (onePos != null && twoPos != null)
                {
                    float oneX = ((CMPPosition)onePos).Position.X;
                    float twoX = ((CMPPosition)twoPos).Position.X;
                    if (oneX < twoX)
                        return -1;
                    else if (oneX == twoX)
                        return 0;
                    else if (oneX > twoX)
                        return 1;
                }
                else
                    return 0;
                return 0;
            });

            foreach( IEntity entity in entities )
            {
                levelEntities.SettingGroups["LevelEntities"].AddSetting("Entity" + counter, entity.GetEntityName());
                ++counter;
            
                Dictionary<String, EasyConfig.SettingsGroup> sForE = entity.Serialize();
                foreach (KeyValuePair<String, EasyConfig.SettingsGroup> kvp in sForE)
                {
                    // Each serialized group is added under its own name and then set to the
                    // entity's group object.
                    levelEntities.AddSettingsGroup(kvp.Key);
                    levelEntities.SettingGroups[kvp.Key] = kvp.Value;
                }

                
            }

            levelEntities.Save(levelEntityFile);
            levelData.Save(levelDataFile);

            // The marker file is created empty; only its name links it to the data folder.
            System.IO.File.Create( fileName ).Dispose();

            return true;
        }

        public bool UnloadLevel()
        {
            Logger.Instance().Log(ErrorLevel.Loading, "Unloading Level.");
            bool ret = false;
            if (LevelLoaded)
            {
                // Returns what DestroyAllEntities reports; with no level loaded the result is
                // false.
                ret = EntityManager.Instance().DestroyAllEntities();
                // Physics is reinitialised after the entities are destroyed, ready for the next
                // level.
                PhysicsSys.Instance().Init();
                LevelLoaded = false;
                Logger.Instance().Log(ErrorLevel.Loading, "Level Unloaded.");
            }
            else
            {
                Logger.Instance().Log(ErrorLevel.Loading, "Unloading failed, no level loaded.");
            }
            return ret;
        }

    }
}
