// Stand-in for the Spine runtime (spine-csharp): skeleton data, skins, slots and events, as data holders.
using System.Collections.Generic;

namespace Spine {
    public class SlotData {
        public string Name { get; private set; }

        public SlotData(string name) {
            Name = name;
        }
    }

    public class Slot {
        public SlotData Data { get; private set; }
        public Attachment Attachment { get; set; }

        public Slot(SlotData data) {
            Data = data;
        }
    }

    /// <summary>Attachments by slot index and name.</summary>
    public class Skin {
        readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public string Name { get; private set; }

        public Skin(string name) {
            Name = name;
        }

        public void AddAttachment(int slotIndex, string name, Attachment attachment) {
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        public Attachment GetAttachment(int slotIndex, string name) {
            Attachment attachment;
            attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out attachment);
            return attachment;
        }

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

        public Skeleton(SkeletonData data) {
            Data = data;
            Slots = new ExposedList<Slot>(data.Slots.Count);
            foreach (SlotData slotData in data.Slots) {
                Slots.Add(new Slot(slotData));
            }
        }
    }

    /// <summary>An event fired by an animation timeline.</summary>
    public class Event {
        public string Name { get; private set; }

        public Event(string name) {
            Name = name;
        }
    }

    /// <summary>A texture page of an atlas.</summary>
    public class AtlasPage {
        public string name;
        public object rendererObject;
    }
}
