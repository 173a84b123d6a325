/*
 * Keeps pet revive countdowns in one list per save slot, and AddTimer adds no second timer for a
 * pet name. Awake takes the collection from ParseObjects or builds an empty one, then starts a
 * one-second interval that runs CheckTimers. The interval runs on the main thread and ignores time
 * scale. While the object is enabled, each EventTamePetDie adds a timer. CheckTimers revives pets
 * whose end time has passed and drops their timers. Save hands the collection back to ParseObjects
 * on pause and quit.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Survival.Interface.Game.Pet
{
    public class PetTimerChecker : MonoBehaviour
    {
        public PetResurrectionTimersCollection Timers;
        private IDisposable _interval;

        private void LoarTimers()
        {
            Timers = ParseObjects.instance.TimerResPetCollection;
            if (Timers == null)
            {
                Timers = new PetResurrectionTimersCollection();
            }

            // Lists are created when the collection lacks them, so every slot index below SLOTS
            // has one.
            if (Timers.Timers == null)
            {
                Timers.Timers = new List<PetRessurectionTimer>[PetResurrectionTimersCollection.SLOTS];
                for (int i = 0; i < PetResurrectionTimersCollection.SLOTS; i++)
                {
                    Timers.Timers[i] = new List<PetRessurectionTimer>();
                }
            }
        }

        public PetRessurectionTimer AddTimer(NPCTemplate template)
        {
            if (template == null)
                return null;
            DateTime current = MyNetworkTime.Instance.GetTimeUTC();
            // The end time is network UTC now plus ResTime seconds; a ResTime of 600 ends ten
            // minutes from now.
            PetRessurectionTimer newTimer = new PetRessurectionTimer()
            {
                EndTime = current.AddSeconds(template.tame.ResTime),
                DinoName = template.name
            };
            PetRessurectionTimer res =
                Timers.Timers[SaveController.CurrentSlot].Find(x => x.DinoName == newTimer.DinoName);
            // An existing timer for this pet is kept, and in that case the returned newTimer is
            // not the stored one.
            if (res == null)
            {
                Timers.Timers[SaveController.CurrentSlot].Add(newTimer);
            }
            return newTimer;
        }

        public void AddTimer(EventTamePetDie arg)
        {
            AddTimer(arg.Template);
        }

        private void CheckTimers()
        {
            // Only slots 0 to 2 are checked; any other slot skips this tick.
            if (SaveController.CurrentSlot < 0 || SaveController.CurrentSlot > 2)
            {
                return;
            }

            DateTime current = MyNetworkTime.Instance.GetTimeUTC();
            List<PetRessurectionTimer> deadList = new List<PetRessurectionTimer>();
            foreach (PetRessurectionTimer timer in Timers.Timers[SaveController.CurrentSlot])
            {
                if (current > timer.EndTime)
                {
                    MyPlayer.instance.petCollection.Resurrect(
                        ParseObjects.instance.npcs.GetTemplateByName(timer.DinoName));
                    deadList.Add(timer);
                }
            }

            // Removal happens after the scan, because removing from a List during foreach throws.
            foreach (var timer in deadList)
            {
                Timers.Timers[SaveController.CurrentSlot].Remove(timer);
            }
        }

        public TimeSpan LeftTime(NPCTemplate template)
        {
            PetRessurectionTimer res =
                Timers.Timers[SaveController.CurrentSlot].Find(x => x.DinoName == template.name);
            // A pet without a timer gets one here, so the first query starts a full ResTime
            // countdown. The result is negative once the end time has passed and before
            // CheckTimers runs.
            if (res == null)
            {
                res = AddTimer(template);
            }

            DateTime current = MyNetworkTime.Instance.GetTimeUTC();
            return res.EndTime - current;
        }

        public void DeleteTimer(String timername)
        {
            PetRessurectionTimer res = Timers.Timers[SaveController.CurrentSlot].Find(x => x.DinoName == timername);
            if (res != null)
            {
                Timers.Timers[SaveController.CurrentSlot].Remove(res);
            }
        }

        public void Awake()
        {
            LoarTimers();
            _interval = Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(_ => CheckTimers());
        }

        private void OnEnable()
        {
            Events.instance.AddListener<EventTamePetDie>(AddTimer);
        }

        private void OnDisable()
        {
            Events.instance.RemoveListener<EventTamePetDie>(AddTimer);
        }

        private void OnDestroy()
        {
            // Stops the interval so CheckTimers no longer runs after this object is gone.
            _interval.Dispose();
        }

        private void Save()
        {
            ParseObjects.instance.TimerResPetCollection = Timers;
        }

        private void OnApplicationPause(bool pause)
        {
            Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }
    }
}
