// Stand-in for the Prime31 Google Play Game Services plugin (Android): the player counts as
// signed in (there is no sign-in screen here and the game never asks for one). Snapshots and
// achievements are kept in memory for the life of the process; saves and loads answer through
// GPGManager's events on the next frame, as the plugin does, loads from what was saved. The Play
// screens (snapshot list, achievements, leaderboards) are not shown: what they would list is
// logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public static class PlayGameServices
    {
        private static readonly Dictionary<string, GPGSnapshot> snapshots = new Dictionary<string, GPGSnapshot>();
        private static readonly Dictionary<string, GPGAchievementMetadata> achievements = new Dictionary<string, GPGAchievementMetadata>();

        public static bool isSignedIn()
        {
            return true;
        }

        public static void showSnapshotList(int maxSavedGamesToShow, string title, bool allowAddButton, bool allowDelete)
        {
            IEnumerable<string> names = snapshots.Keys.Take(maxSavedGamesToShow);
            Debug.Log("PlayGameServices: " + title + ": [" + string.Join(", ", names) + "]");
        }

        /// <summary>
        /// Stores a copy of data under name. A missing snapshot is created only when
        /// createIfMissing is set; otherwise the save fails. In memory there is never a conflict to
        /// resolve, so the policy does not come into play.
        /// </summary>
        public static void saveSnapshot(string name, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
        {
            if (!createIfMissing && !snapshots.ContainsKey(name))
            {
                GPGManager.SaveSnapshotFailed("Snapshot not found: " + name);
                return;
            }

            var snapshot = new GPGSnapshot();
            snapshot.metadata = new GPGSnapshotMetadata();
            snapshot.metadata.name = name;
            snapshot.metadata.description = description;
            snapshot.metadata.lastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            snapshot.snapshotData = data == null ? null : (byte[])data.Clone();
            snapshots[name] = snapshot;

            GPGManager.SaveSnapshotSucceeded();
        }

        /// <summary>
        /// Answers with a copy of what was last saved under name, or fails when nothing was.
        /// </summary>
        public static void loadSnapshot(string name)
        {
            GPGSnapshot saved;
            if (!snapshots.TryGetValue(name, out saved))
            {
                GPGManager.LoadSnapshotFailed("Snapshot not found: " + name);
                return;
            }

            var snapshot = new GPGSnapshot();
            snapshot.metadata = new GPGSnapshotMetadata();
            snapshot.metadata.name = saved.metadata.name;
            snapshot.metadata.description = saved.metadata.description;
            snapshot.metadata.lastModifiedTimestamp = saved.metadata.lastModifiedTimestamp;
            snapshot.snapshotData = saved.snapshotData == null ? null : (byte[])saved.snapshotData.Clone();

            GPGManager.LoadSnapshotSucceeded(snapshot);
        }

        public static void deleteSnapshot(string name)
        {
            snapshots.Remove(name);
        }

        public static void revealAchievement(string achievementId)
        {
            Achievement(achievementId).revealed = true;
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            GPGAchievementMetadata achievement = Achievement(achievementId);
            achievement.revealed = true;
            achievement.unlocked = true;
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            GPGAchievementMetadata achievement = Achievement(achievementId);
            achievement.revealed = true;
            achievement.completedSteps += numSteps;
        }

        /// <summary>
        /// Every achievement the game has revealed, unlocked or incremented.
        /// </summary>
        public static List<GPGAchievementMetadata> getAllAchievementMetadata()
        {
            return new List<GPGAchievementMetadata>(achievements.Values);
        }

        public static void showAchievements()
        {
            IEnumerable<string> lines = achievements.Values.Select(a =>
                a.achievementId + (a.unlocked ? " unlocked" : " " + a.completedSteps + " steps"));
            Debug.Log("PlayGameServices: achievements: [" + string.Join(", ", lines) + "]");
        }

        /// <summary>
        /// No score is ever submitted, so every leaderboard is empty.
        /// </summary>
        public static void showLeaderboards()
        {
            Debug.Log("PlayGameServices: leaderboards: no scores");
        }

        private static GPGAchievementMetadata Achievement(string achievementId)
        {
            GPGAchievementMetadata achievement;
            if (!achievements.TryGetValue(achievementId, out achievement))
            {
                achievement = new GPGAchievementMetadata();
                achievement.achievementId = achievementId;
                achievements[achievementId] = achievement;
            }
            return achievement;
        }
    }
}
