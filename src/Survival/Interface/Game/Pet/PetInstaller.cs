/*
 * Binds the serialized PetTimerChecker instance in the Zenject container so it can be injected
 * into other objects.
 */
using UnityEngine;
using Zenject;

namespace Survival.Interface.Game.Pet
{
    public class PetInstaller : MonoInstaller<PetInstaller>
    {
        [SerializeField] private PetTimerChecker _petTimerChecker;

        public override void InstallBindings()
        {
            Container.BindInstance(_petTimerChecker);
        }
    }
}
