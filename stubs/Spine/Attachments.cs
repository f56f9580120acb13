// Stand-in for the Spine runtime (spine-csharp): the attachment types, named by the game's AttachmentLoader.
namespace Spine {
    public abstract class Attachment {
    }

    public class RegionAttachment : Attachment {
    }

    public class MeshAttachment : Attachment {
    }

    public class SkinnedMeshAttachment : Attachment {
    }

    public class BoundingBoxAttachment : Attachment {
    }
}
