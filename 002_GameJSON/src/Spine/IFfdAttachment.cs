/*
 * Declares one method that takes a source attachment and returns a bool.
 */
namespace Spine {
	public interface IFfdAttachment {
		bool ApplyFFD (Attachment sourceAttachment);
	}
}
