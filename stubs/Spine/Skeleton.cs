// Stand-in for the Spine runtime (spine-csharp): skeleton data, skins, slots and events, as data holders.
using System.Collections.Generic;

namespace Spine {
    public class SlotData {
    }

    public class Slot {
        public Attachment Attachment { get; set; }
    }

    /// <summary>Attachments by slot index and name.</summary>
    public class Skin {
        readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public string Name { get; private set; }

        public void FindAttachmentsForSlot(int slotIndex, List<Attachment> found) {
            foreach (KeyValuePair<KeyValuePair<int, string>, Attachment> entry in attachments) {
                if (entry.Key.Key == slotIndex) {
                    found.Add(entry.Value);
                }
            }
        }
    }

    public class SkeletonData {
        public ExposedList<SlotData> Slots { get; private set; }
        public ExposedList<Skin> Skins { get; private set; }

        public SkeletonData() {
            Slots = new ExposedList<SlotData>();
            Skins = new ExposedList<Skin>();
        }

        public Skin FindSkin(string skinName) {
            foreach (Skin skin in Skins) {
                if (skin.Name == skinName) {
                    return skin;
                }
            }
            return null;
        }
    }

    public class Skeleton {
        public SkeletonData Data { get; private set; }
        public ExposedList<Slot> Slots { get; private set; }
    }

    /// <summary>An event fired by an animation timeline.</summary>
    public class Event {
    }

    /// <summary>A texture page of an atlas.</summary>
    public class AtlasPage {
    }
}
