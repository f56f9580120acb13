// Stand-in for the Spine runtime (spine-csharp): the attachment types, as data holders.
namespace Spine {
    public abstract class Attachment {
        public string Name { get; private set; }

        protected Attachment(string name) {
            Name = name;
        }

        public override string ToString() {
            return Name;
        }
    }

    public class RegionAttachment : Attachment {
        public RegionAttachment(string name) : base(name) {
        }
    }

    public class MeshAttachment : Attachment {
        public MeshAttachment(string name) : base(name) {
        }
    }

    public class SkinnedMeshAttachment : Attachment {
        public SkinnedMeshAttachment(string name) : base(name) {
        }
    }

    public class BoundingBoxAttachment : Attachment {
        public BoundingBoxAttachment(string name) : base(name) {
        }
    }
}
