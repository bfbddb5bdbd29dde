/*
 * Singleton that starts the component manager before the entity manager and shuts them down in the
 * reverse order, logging each step.
 */
using EasyConfig;

using Xen;

using DyedWorld.Systems;


namespace DyedWorld.Components
{
    public class ComponentSys
    {
        private static ComponentSys _instance = new ComponentSys();

        public static ComponentSys Instance()
        {
            return _instance;
        }

        public void Init()
        {
            ComponentManager.Instance().Init();
            EntityManager.Instance().Init();
            Logger.Instance().Log(ErrorLevel.Default, "Component System Initialised");
        }

        public void Shutdown()
        {
            // Entities are cleaned up first, reversing the start order.
            EntityManager.Instance().CleanUp();
            ComponentManager.Instance().CleanUp();

            Logger.Instance().Log(ErrorLevel.Default, "Component System Shut Down");
        }

        public void Update()
        {
        }
    }
}
