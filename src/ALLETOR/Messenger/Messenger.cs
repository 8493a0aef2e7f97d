using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ALLETOR.Messenger
{
    /// <summary>
    /// Hands messages from one scene to the next. A message sent in a scene is received in the
    /// scene loaded after it and is gone after the following load; a scene that wants to pass a
    /// message further sends it again (as the loading scene does). Reading does not remove it.
    /// A message is sent either to the next scene as a whole or on a named channel.
    /// </summary>
    public class Messenger : MonoBehaviour
    {
        private static Messenger instance;

        /// <summary>
        /// Created on first use and kept across scene loads.
        /// </summary>
        public static Messenger Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject messengerObject = new GameObject("Messenger");
                    DontDestroyOnLoad(messengerObject);
                    instance = messengerObject.AddComponent<Messenger>();
                }
                return instance;
            }
        }

        /// <summary>
        /// The scene in which the messages of sent were sent.
        /// </summary>
        private Scene scene;

        /// <summary>
        /// Sent in that scene, for the next one: channel (null for SendMessageToNextScene) and
        /// message, in sending order.
        /// </summary>
        private List<KeyValuePair<string, Hashtable>> sent = new List<KeyValuePair<string, Hashtable>>();

        /// <summary>
        /// Sent in the scene before it.
        /// </summary>
        private List<KeyValuePair<string, Hashtable>> received = new List<KeyValuePair<string, Hashtable>>();

        void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene loaded, LoadSceneMode mode)
        {
            FollowActiveScene();
        }

        /// <summary>
        /// When another scene has been loaded since the last call, what the old scene sent becomes
        /// what is received, and what the scene before it sent is dropped. Every call checks this
        /// first, so objects waking in a new scene (before sceneLoaded fires) already send and
        /// receive as that scene; sceneLoaded catches the scenes that never call.
        /// </summary>
        private void FollowActiveScene()
        {
            Scene active = SceneManager.GetActiveScene();
            if (active != scene)
            {
                scene = active;
                received = sent;
                sent = new List<KeyValuePair<string, Hashtable>>();
            }
        }

        /// <summary>
        /// Sends a message (a Hashtable) to the next scene, read there with
        /// ReceiveMessageFromPreviousScene and with ReceiveMessage on any channel.
        /// </summary>
        public void SendMessageToNextScene(object message)
        {
            FollowActiveScene();
            sent.Add(new KeyValuePair<string, Hashtable>(null, (Hashtable)message));
        }

        /// <summary>
        /// Sends a message to the next scene on a channel, read there with ReceiveMessage(channel)
        /// and with ReceiveMessageFromPreviousScene.
        /// </summary>
        public void SendDefaultMessage(string channel, Hashtable message)
        {
            FollowActiveScene();
            sent.Add(new KeyValuePair<string, Hashtable>(channel, message));
        }

        /// <summary>
        /// Every message the previous scene sent, on any channel or none, in sending order.
        /// </summary>
        public List<Hashtable> ReceiveMessageFromPreviousScene()
        {
            FollowActiveScene();
            List<Hashtable> messages = new List<Hashtable>();
            foreach (KeyValuePair<string, Hashtable> message in received)
            {
                messages.Add(message.Value);
            }
            return messages;
        }

        /// <summary>
        /// The messages the previous scene sent on this channel, together with those it sent to
        /// the next scene as a whole, in sending order. Empty when there are none.
        /// </summary>
        public List<Hashtable> ReceiveMessage(string channel)
        {
            FollowActiveScene();
            List<Hashtable> messages = new List<Hashtable>();
            foreach (KeyValuePair<string, Hashtable> message in received)
            {
                if (message.Key == null || message.Key == channel)
                {
                    messages.Add(message.Value);
                }
            }
            return messages;
        }
    }
}
