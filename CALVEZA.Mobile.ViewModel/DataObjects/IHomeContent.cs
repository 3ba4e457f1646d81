/*
 * Contract for content items: numeric id, content type id and name, and a featured flag.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
	public interface IHomeContent
	{
		int Id { get; set; }

		int ContentTypeId { get; set; }

		string ContentTypeName { get; set; }

		bool IsFeatured { get; set; }
	}
}
