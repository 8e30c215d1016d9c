/*
 * Trigger markers that drive the tutorial guide. On Awake each marker adds itself once to its root
 * Scene's guideItems list. When a collider whose root object's name starts with "SpiderMan"
 * enters, it fires once: it publishes its type in the static curGuideType and then shows the
 * hero's guide. An End marker instead records that the guide is finished and hides it, and reset
 * re-arms the marker.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Prime31.GoKitLite;
    public class GuideItem:MonoBehaviour
    {
        public enum GuideType
        {
            Up = 0,
            Down,
            Left,
            Right,
            None,
            End,
        }

        /// <summary>
        /// Shared by every marker and holds the type most recently hit; reset sets it back to None.
        /// </summary>
        public static GuideType curGuideType = GuideType.None;
        public GuideType guideType = GuideType.None;
        private bool hittedHero = false;

        private Scene scene = null;

        private void Awake()
        {
            // If the root object has no Scene component, the marker is never registered.
            scene = transform.root.GetComponent<Scene>();
            if (scene != null)
            {
                if (!scene.guideItems.Contains(this))
                {
                    scene.guideItems.Add(this);
                }
            }
        }

        private void OnTriggerEnter(Collider col)
        {
            // The hittedHero latch keeps repeated trigger entries from firing again until reset is
            // called.
            if (!hittedHero && col.transform.root.name.StartsWith("SpiderMan"))
            {
                hittedHero = true;
                GuideItem.curGuideType = guideType;
                if (guideType == GuideType.End)
                {
                    PlayerData.updateShowGuide(false);
                    Game.instance.hero.hideGuide();
                }
                else
                {
                    Game.instance.hero.showGuide();
                }
            }
        }

        public void reset()
        {
            hittedHero = false;
            curGuideType = GuideType.None;
        }
    }
