/*
 * Declares Refit endpoints for reading news, events and organisations as lists, searches and
 * single items, each sent with Accept: application/json.
 */
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;
using Refit;

namespace CALVEZA.Mobile.Model.WebServices
{
	[Headers("Accept: application/json")]
    public interface IContentApi
    {
		/// <summary>
		/// The caller builds the whole query string, which is placed after the question mark, so
		/// list filters are chosen by the caller rather than fixed here.
		/// </summary>
		[Get("/news?{dynamicParams}")]
		Task<NewsListItemsResponse> News(string dynamicParams);

		/// <summary>
		/// The search fixes organisationId=0 with child organisations included, so only the search
		/// text varies.
		/// </summary>
		[Get("/news?organisationId=0&includeChildOrganisations=true&containsText={searchKey}")]
		Task<NewsListItemsResponse> NewsSearch(string searchKey);

		[Get("/news/{id}")]
		Task<NewsArticleResponse> NewsArticle(int id);

		[Get("/events?{dynamicParams}")]
		Task<EventListItemsResponse> Events(string dynamicParams);

		[Get("/events?containsText={searchKey}")]
		Task<EventListItemsResponse> EventsSearch(string searchKey);

		[Get("/events?lat={lat}&lng={lng}")]
		Task<EventListItemsResponse> EventsLocation(double lat, double lng);

		[Get("/events/{id}")]
		Task<EventDetailResponse> EventDetail(int id);

		[Get("/organisations?{dynamicParams}")]
		Task<OrganisationsListItemsResponse> Organisations(string dynamicParams);

		[Get("/organisations?organisationId=0&includeChildOrganisations=true&containsText={searchKey}")]
		Task<OrganisationsListItemsResponse> OrganisationsSearch(string searchKey);

		[Get("/organisations/{id}")]
		Task<OrganisationsDetailResponse> OrganisationDetail(int id);
	}
}
