/*
 * Converts CALVEZA.Mobile.Model objects into the view-model DTOs, and election self-definition
 * DTOs back into model objects. Larger mappers are built from smaller ones. The content-type and
 * location mappers feed the news, event, organisation and menu mappers. Nested lists such as
 * tickets, committee members, candidates and menu items are mapped one item at a time, with the
 * same baseUrl passed down. baseUrl is put in front of image paths and in front of relative links.
 * Most mappers turn a null source into an empty DTO, but the list-item mappers return null and
 * several mappers have no null guard at all.
 */
using System.Collections.Generic;
using System.Linq;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Extensions
{
    public static class Mappings
    {
        /// <summary>
        /// The only mapping here that goes from DTO to model; each DTO keeps its Id, IsMember and
        /// Name.
        /// </summary>
        public static SelfDefinition[] MapToModel(this IEnumerable<ElectionSelfDefinitionDto> source)
        {
            // A null sequence gives an empty array, so callers never receive null.
            if (source == null)
            {
                return new SelfDefinition[0];
            }
            // ToArray runs the projection at once, so later changes to the source sequence do not
            // change the result.
            return source.Select(electionSelfDefinitionDto => new SelfDefinition
                                                                    {
                                                                        Id = electionSelfDefinitionDto.Id,
                                                                        IsMember = electionSelfDefinitionDto.IsMember,
                                                                        Name = electionSelfDefinitionDto.Name
                                                                    }).ToArray();
        }

        public static ElectionSelfDefinitionDto MapToDto(this SelfDefinition source)
        {
            if (source == null)
            {
                // A null model gives a DTO with default values instead of null.
                return new ElectionSelfDefinitionDto();
            }
            return new ElectionSelfDefinitionDto
                       {
                           Id = source.Id,
                           Name = source.Name,
                           IsMember = source.IsMember
                       };
        }

        /// <summary>
        /// updateParent goes straight into the BasketItemDto constructor, both here and in the null
        /// case, so every item DTO receives the callback.
        /// </summary>
        public static BasketItemDto MapToDto(this BasketItem source, System.Action updateParent)
        {
            if (source == null)
            {
                return new BasketItemDto(updateParent);
            }
            // Qty is renamed Quantity. The two permission flags come from ProductType, which is
            // dereferenced without a check, so a null ProductType throws NullReferenceException.
            return new BasketItemDto(updateParent)
                       {
                           LineTotal = source.LineTotal,
                           ProductId = source.ProductId,
                           Quantity = source.Qty,
                           ProductName = source.ProductName,
                           UnitPrice = source.UnitPrice,
                           Status = source.Status,
                           StatusMessage = source.StatusMessage,
                           IsDeletable = source.ProductType.IsDeletable,
                           IsUpdateable = source.ProductType.IsUpdateable,
                       };
        }

        /// <summary>
        /// This mapper has no null guard, so a null status throws. Every field is copied one to one
        /// under the same name.
        /// </summary>
        public static BasketStatusDto MapToDto(this BasketStatus source)
        {
            return new BasketStatusDto
                       {
                           CustomisationsValid = source.CustomisationsValid,
                           FulfilmentValid = source.FulfilmentValid,
                           HasCustomisations = source.HasCustomisations,
                           HasFulfilment = source.HasFulfilment,
                           HasItems = source.HasItems,
                           HasRequirements = source.HasRequirements,
                           HasSubmissions = source.HasSubmissions,
                           IsOpen = source.IsOpen,
                           IsReadyForCheckout = source.IsReadyForCheckout,
                           Message = source.Message,
                           RequirementsMet = source.RequirementsMet,
                           SubmissionsValid = source.SubmissionsValid
                       };
        }

        /// <summary>
        /// addToBasket goes to the DTO constructor. Only name, price and product id are carried
        /// over, and a null source throws.
        /// </summary>
        public static QualifyingProductDto MapToDto(this Product source, System.Action<int> addToBasket)
        {
            return new QualifyingProductDto(addToBasket)
                       {
                           Name = source.Name,
                           Price = source.Price,
                           ProductId = source.ProductId
                       };
        }

        /// <summary>
        /// Copies the agreement field for field, keeping LastAgreementDate nullable; a null source
        /// throws.
        /// </summary>
        public static AgreementDto MapToDto(this Agreement source)
        {
            return new AgreementDto
                       {
                           RequiresAgreement = source.RequiresAgreement,
                           ConfirmationText = source.ConfirmationText,
                           LastAgreementDate = source.LastAgreementDate,
                           SubmissionId = source.SubmissionId,
                           Title = source.Title,
                           Text = source.Text
                       };
        }

        /// <summary>
        /// A direct field copy with no null guard.
        /// </summary>
        public static CollectionOptionDto MapToDto(this AvailableCollectionOption source)
        {
            return new CollectionOptionDto
                       {
                           Description = source.Description,
                           Id = source.Id,
                           Name = source.Name
                       };
        }

        /// <summary>
        /// Copies only product id, description and unit price; a null source throws.
        /// </summary>
        public static DeliveryOptionDto MapToDto(this AvailableDeliveryOption source)
        {
            return new DeliveryOptionDto
                       {
                           ProductId = source.ProductId,
                           Description = source.Description,
                           UnitPrice = source.UnitPrice
                       };
        }

        /// <summary>
        /// Copies every customisation field, including the Values list and the current Value; a
        /// null source throws.
        /// </summary>
        public static CustomisationDto MapToDto(this Customisation source)
        {
            return new CustomisationDto
                       {
                           ProductId = source.ProductId,
                           CustomisationId = source.CustomisationId,
                           IsPerItem = source.IsPerItem,
                           IsRequired = source.IsRequired,
                           ItemNumber = source.ItemNumber,
                           Label = source.Label,
                           LimitToList = source.LimitToList,
                           MaxLength = source.MaxLength,
                           ProductName = source.ProductName,
                           SortOrder = source.SortOrder,
                           Value = source.Value,
                           Values = source.Values,
                       };
        }

        /// <summary>
        /// Builds a full news article DTO. ContentType and Location go through null-tolerant
        /// mappers, but Organisation is dereferenced directly, so a null Organisation throws.
        /// </summary>
        public static NewsArticleDto MapToNewsArticleDto(this ContentItem source, string baseUrl)
        {
            if (source == null)
            {
                return new NewsArticleDto();
            }

            // For a null ContentType this gives an empty ContentTypeDto, and its default Id and
            // Name flow into the article.
            var contentType = source.ContentType.MapToDto();
            // For a null Location this gives an empty LocationDto. Only a non-null Location sets
            // HasLocation to true.
            var location = source.Location.MapToDto();

            var dto = new NewsArticleDto
                          {
                              Id = source.Id,
                              ContentTypeId = contentType.Id,
                              ContentTypeName = contentType.Name,
                              Content = source.Content,
                              HasLocation = location.HasLocation,
                              Latitude = location.Latitude,
                              Longitude = location.Longitude,
                              LocationDescription = location.Description,
                              ImageUrl = baseUrl + source.ImageUrl,
                              OrganisationId = source.Organisation.Id,
                              OrganisationName = source.Organisation.Name,
                              Title = source.Title,
                              PublishedDate = source.PublishDate,
                              Url = source.Url,
                              Tags = source.Tags,
                              ByLine = source.Byline,
                              Leader = source.Leader,
                              ExpiryDate = source.ExpiryDate,
                              ImageCaption = source.ImageCaption,
                              UpdatedDate = source.UpdatedDate
                          };

            // Only relative links get the prefix. For example, "/news/7" becomes baseUrl +
            // "/news/7", while anything starting with "http" (which includes "https") is kept as
            // is. A null or empty Url stays unchanged.
            if (!string.IsNullOrEmpty(dto.Url) && !dto.Url.StartsWith("http"))
            {
                dto.Url = baseUrl + dto.Url;
            }

            return dto;

        }

        /// <summary>
        /// Same shape as the news mapper, plus event dates, distance and tickets. Each ticket is
        /// mapped with the same baseUrl.
        /// </summary>
        public static EventDetailDto MapToEventDetailDto(this ContentItem source, string baseUrl)
        {
            if (source == null)
            {
                return new EventDetailDto();
            }

            var contentType = source.ContentType.MapToDto();
            var location = source.Location.MapToDto();
            // A null ticket list gives an empty array, so Tickets is never null on a non-null
            // source. HasTickets is still copied from the source rather than worked out from this
            // array.
            var tickets = source.Tickets == null ? new TicketDto[0] : source.Tickets.Select(i => i.MapToDto(baseUrl)).ToArray();

            var dto = new EventDetailDto
                          {
                              Id = source.Id,
                              ContentTypeId = contentType.Id,
                              ContentTypeName = contentType.Name,
                              Content = source.Content,
                              Description = source.Description,
                              EndDate = source.EndDate,
                              Distance = location.Distance,
                              HasDistance = location.HasDistance,
                              HasLocation = location.HasLocation,
                              Latitude = location.Latitude,
                              Longitude = location.Longitude,
                              LocationDescription = location.Description,
                              ImageUrl = baseUrl + source.ImageUrl,
                              OrganisationId = source.Organisation.Id,
                              OrganisationName = source.Organisation.Name,
                              Title = source.Title,
                              PublishedDate = source.PublishDate,
                              StartDate = source.StartDate,
                              Url = source.Url,
                              Tags = source.Tags,
                              HasTickets = source.HasTickets,
                              Tickets = tickets
                          };

            // Same relative-link rule as the news article: a prefix is added only when Url is
            // non-empty and does not start with "http".
            if (!string.IsNullOrEmpty(dto.Url) && !dto.Url.StartsWith("http"))
            {
                dto.Url = baseUrl + dto.Url;
            }
            return dto;
        }

        /// <summary>
        /// Posts, Status and Polling are dereferenced without checks, so a null in any of them
        /// throws. Terms is the only nested object allowed to be null.
        /// </summary>
        public static ElectionItemDto MapToElectionPostDto(this ElectionItem source, string baseUrl)
        {
            if (source == null)
            {
                return new ElectionItemDto();
            }

            return new ElectionItemDto
                       {
                           Id = source.Id,
                           Title = source.Title,
                           Description = source.Description,
                           ImageUrl = baseUrl + source.ImageUrl,
                           HowToStandUrl = source.HowToStandUrl,
                           VotingCompletionMessage = source.VotingCompletionMessage,
                           Posts = source.Posts.Select(x => x.MapToPostDto()).ToArray(),
                           StatusValue = source.Status.Value,
                           StatusMessage = source.Status.Message,
                           PollStatus = source.Polling.Status,
                           TermsRequireAcceptance = source.TermsRequireAcceptance,
                           TermsText = source.Terms == null ? null : source.Terms.Text
                       };
        }

        /// <summary>
        /// Flattens the post's VoterStatus into three fields. Candidates and Places are assigned as
        /// they are; a null VoterStatus throws.
        /// </summary>
        public static ElectionPostDto MapToPostDto(this ElectionPost source)
        {
            return new ElectionPostDto
                       {
                           Id = source.Id,
                           Title = source.Title,
                           Description = source.Description,
                           Candidates = source.Candidates,
                           Places = source.Places,
                           StatusDescription = source.VoterStatus.Description,
                           Status = source.VoterStatus.Status,
                           VoteDate = source.VoterStatus.VoteDate
                       };
        }

        /// <summary>
        /// When ManifestoOptions is null, the ballot reports no manifesto and uses the AppView view
        /// type. Candidates must be non-null, because Select on null throws.
        /// </summary>
        public static ElectionBallotDto MapToBallotDto(this ElectionBallot source, string baseUrl)
        {
            return new ElectionBallotDto
                       {
                           Id = source.Id,
                           Title = source.Title,
                           Description = source.Description,
                           Places = source.Places,
                           BallotType = source.BallotType,
                           HasManifesto = source.ManifestoOptions == null ? false : source.ManifestoOptions.HasManifesto,
                           ManifestoViewType = source.ManifestoOptions == null ? ElectionManifestoViewType.AppView : source.ManifestoOptions.ViewOption,
                           Rubric = source.Rubric,
                           AbstentionConfirmationText = source.AbstentionConfirmationText,
                           Candidates = source.Candidates.Select(x => x.MapToCandidateDto(baseUrl)).ToArray()
                       };
        }

        /// <summary>
        /// Unlike most mappers here, a null ImageUrl stays null instead of becoming baseUrl alone.
        /// Slate is reduced to its name, or to null when there is no slate.
        /// </summary>
        public static ElectionCandidateDto MapToCandidateDto(this ElectionCandidate source, string baseUrl)
        {
            return new ElectionCandidateDto
                       {
                           Id = source.Id,
                           ImageUrl = source.ImageUrl == null ? null : baseUrl + source.ImageUrl,
                           Name = source.Name,
                           Slate = source.Slate == null ? null : source.Slate.Name,
                           Slogan = source.Slogan,
                           IsRon = source.IsRon,
                           ManifestoUrl = source.ManifestoUrl,
                           HasManifesto = source.HasManifesto
                       };
        }

        /// <summary>
        /// Null gives an empty TicketDto. Otherwise the content type is resolved through the
        /// null-tolerant content-type mapper, and the image path gets the baseUrl prefix.
        /// </summary>
        public static TicketDto MapToDto(this Ticket source, string baseUrl)
        {
            if (source == null)
            {
                return new TicketDto();
            }

            var contentType = source.ContentType.MapToDto();

            return new TicketDto
                       {
                           Id = source.Id,
                           ContentTypeId = contentType.Id,
                           ContentTypeName = contentType.Name,
                           ImageUrl = baseUrl + source.ImageUrl,
                           Description = source.Description,
                           Price = source.Price,
                           PerPersonLimit = source.PerPersonLimit
                       };
        }

        /// <summary>
        /// Null committee-member or membership lists become empty arrays, and each element is
        /// mapped with the shared baseUrl.
        /// </summary>
        public static OrganisationDetailDto MapToOrganisationDetailDto(this ContentItem source, string baseUrl)
        {
            if (source == null)
            {
                return new OrganisationDetailDto();
            }

            var contentType = source.ContentType.MapToDto();
            var committeeMembers = source.CommitteeMembers == null ? new CommitteeMemberDto[0] : source.CommitteeMembers.Select(i => i.MapToDto(baseUrl)).ToArray();
            // The element mappers turn null elements into empty DTOs, so a list holding only nulls
            // still yields a non-empty array.
            var memberships = source.Memberships == null ? new MembershipDto[0] : source.Memberships.Select(i => i.MapToDto(baseUrl)).ToArray();

            return new OrganisationDetailDto
                       {
                           Id = source.Id,
                           ContentTypeId = contentType.Id,
                           ContentTypeName = contentType.Name,
                           CategoryName = source.CategoryName,
                           EmailAddress = source.EmailAddress,
                           Content = source.Content,
                           FacebookUrl = source.FacebookUrl,
                           TwitterName = source.TwitterName,
                           WebAddress = source.WebAddress,
                           ShortDescription = source.ShortDescription,
                           OrganisationType = source.OrganisationType,
                           Name = source.Name,
                           ImageUrl = baseUrl + source.ImageUrl,
                           CommitteeMembers = committeeMembers,
                           Memberships = memberships,
                           HasMemberships = memberships.Any()
                       };
        }

        public static CommitteeMemberDto MapToDto(this CommitteeMember source, string baseUrl)
        {
            if (source == null)
            {
                return new CommitteeMemberDto();
            }

            var contentType = source.ContentType.MapToDto();

            return new CommitteeMemberDto
                       {
                           Id = source.Id,
                           ContentTypeId = contentType.Id,
                           ContentTypeName = contentType.Name,
                           FirstName = source.FirstName,
                           LastName = source.LastName,
                           Role = source.Role,
                           ImageUrl = baseUrl + source.ImageUrl
                       };
        }

        public static MembershipDto MapToDto(this Membership source, string baseUrl)
        {
            if (source == null)
            {
                return new MembershipDto();
            }

            var contentType = source.ContentType.MapToDto();

            return new MembershipDto
                       {
                           Id = source.Id,
                           ContentTypeId = contentType.Id,
                           ContentTypeName = contentType.Name,
                           ImageUrl = baseUrl + source.ImageUrl,
                           Description = source.Description,
                           Price = source.Price
                       };
        }

        /// <summary>
        /// Each item is mapped with the same baseUrl. Items is iterated without a null check, so a
        /// null Items list throws, while null entries become empty MenuItemDto objects.
        /// </summary>
        public static MenuSectionDto MapToDto(this MenuSection source, string baseUrl)
        {
            if (source == null)
            {
                return new MenuSectionDto();
            }
            var dto = new MenuSectionDto
            {
                Name = source.Name
            };

            var items = new List<MenuItemDto>();

            foreach (var menuItem in source.Items)
            {
                items.Add(menuItem.MapToDto(baseUrl));
            }

            dto.Items = items.ToArray();

            return dto;
        }

        /// <summary>
        /// A non-null item always gets a fresh, empty Parameters dictionary. A null item returns a
        /// bare MenuItemDto, and this code does not set Parameters on it.
        /// </summary>
        public static MenuItemDto MapToDto(this MenuItem source, string baseUrl)
        {
            if (source == null)
            {
                return new MenuItemDto();
            }

            var dto = new MenuItemDto
                          {
                              ImageUrl = baseUrl + source.ImageUrl,
                              Text = source.Text,
                              Parameters = new Dictionary<string, string>()
                          };
            // Without Content, the content-type fields keep their defaults and Parameters stays
            // empty.
            if (source.Content != null)
            {
                var contentType = source.Content.ContentType.MapToDto();
                dto.ContentTypeId = contentType.Id;
                dto.ContentTypeName = contentType.Name;
                // With no parameters, the DTO is returned early with its content type set and an
                // empty dictionary.
                if (source.Content.Parameters == null || !source.Content.Parameters.Any())
                {
                    return dto;
                }
                foreach (var parameter in source.Content.Parameters)
                {
                    // Dictionary.Add throws ArgumentException if two parameters share a name, and
                    // ArgumentNullException if a name is null.
                    dto.Parameters.Add(parameter.Parameter, parameter.Value);
                }
            }
            return dto;
        }

        /// <summary>
        /// Picks the list-item mapper from the resolved content-type id. Ids other than
        /// ExternalArticle, Event, Organisation and Election, including those from a null
        /// ContentType, give null.
        /// </summary>
        public static IHomeContent MapToDto(this ContentListItem source, string baseUrl)
        {
            if (source == null)
            {
                return null;
            }

            var contentType = source.ContentType.MapToDto();

            IHomeContent content = null;

            switch (contentType.Id)
            {
                case (int) WebContentTypeId.ExternalArticle:
                    content = source.MapToNewsListItemDto(baseUrl);
                    // The list-item mappers set ContentTypeId to 0 and ContentTypeName to an empty
                    // string. Each case overwrites both with the resolved type. Because source is
                    // non-null here, content is non-null in every case.
                    content.ContentTypeId = contentType.Id;
                    content.ContentTypeName = contentType.Name;
                    break;
                case (int) WebContentTypeId.Event:
                    content = source.MapToEventListItemDto(baseUrl);
                    content.ContentTypeId = contentType.Id;
                    content.ContentTypeName = contentType.Name;
                    break;
                case (int) WebContentTypeId.Organisation:
                    content = source.MapToOrganisationListItemDto(baseUrl);
                    content.ContentTypeId = contentType.Id;
                    content.ContentTypeName = contentType.Name;
                    break;
                case (int) WebContentTypeId.Election:
                    content = source.MapToElectionListItemDto(baseUrl);
                    content.ContentTypeId = contentType.Id;
                    content.ContentTypeName = contentType.Name;
                    break;
            }

            return content;
        }

        /// <summary>
        /// Returns null for a null source, unlike the detail mappers, which return empty DTOs. The
        /// content-type fields are placeholders that the home-content dispatcher fills in.
        /// </summary>
        public static OrganisationListItemDto MapToOrganisationListItemDto(this ContentListItem source, string baseUrl)
        {
            if (source == null)
            {
                return null;
            }

            return new OrganisationListItemDto
                       {
                           CategoryName = source.CategoryName,
                           ContentTypeName = string.Empty,
                           ContentTypeId = 0,
                           Id = source.Id,
                           ImageUrl = baseUrl + source.ImageUrl,
                           Name = source.Name,
                           OrganisationType = source.OrganisationType,
                           ShortDescription = source.ShortDescription
                       };
        }

        /// <summary>
        /// Organisation is dereferenced without a check. Url gets the same relative-link prefix
        /// rule as the detail mappers.
        /// </summary>
        public static NewsListItemDto MapToNewsListItemDto(this ContentListItem source, string baseUrl)
        {
            if (source == null)
            {
                return null;
            }

            var dto = new NewsListItemDto
                          {
                              ExpiryDate = source.ExpiryDate,
                              ByLine = source.ByLine,
                              ImageUrl = baseUrl + source.ImageUrl,
                              Leader = source.Leader,
                              OrganisationId = source.Organisation.Id,
                              OrganisationName = source.Organisation.Name,
                              PublishedDate = source.PublishDate,
                              Title = source.Title,
                              Tags = source.Tags,
                              Url = source.Url,
                              Id = source.Id
                          };
            // For example, "/news/7" becomes baseUrl + "/news/7", while a Url starting with "http"
            // stays as it is.
            if (!string.IsNullOrEmpty(dto.Url) && !dto.Url.StartsWith("http"))
            {
                dto.Url = baseUrl + dto.Url;
            }
            return dto;
        }

        /// <summary>
        /// Location goes through the null-tolerant mapper, so a null Location leaves the location
        /// fields at the empty LocationDto's values. HasTicketsLabel takes the ticket availability
        /// message.
        /// </summary>
        public static EventListItemDto MapToEventListItemDto(this ContentListItem source, string baseUrl)
        {
            if (source == null)
            {
                return null;
            }
            var location = source.Location.MapToDto();
            return new EventListItemDto
                       {
                           Description = source.Description,
                           ContentTypeName = string.Empty,
                           ContentTypeId = 0,
                           EndDate = source.EndDate,
                           HasTickets = source.HasTickets,
                           Id = source.Id,
                           ImageUrl = baseUrl + source.ImageUrl,
                           Latitude = location.Latitude,
                           LocationDescription = location.Description,
                           Longitude = location.Longitude,
                           HasLocation = location.HasLocation,
                           HasDistance = location.HasDistance,
                           Distance = location.Distance,
                           OrganisationId = source.Organisation.Id,
                           OrganisationName = source.Organisation.Name,
                           PublishedDate = source.PublishDate,
                           StartDate = source.StartDate,
                           Title = source.Title,
                           HasTicketsLabel = source.TicketAvailabilityMessage,
                           Tags = source.Tags
                       };
        }

        /// <summary>
        /// Status, Polling and Organisation are dereferenced directly, so a null in any of them
        /// throws.
        /// </summary>
        public static ElectionListItemDto MapToElectionListItemDto(this ContentListItem source, string baseUrl)
        {
            if (source == null)
            {
                return null;
            }
            return new ElectionListItemDto
                       {
                           Description = source.Description,
                           ContentTypeName = string.Empty,
                           ContentTypeId = 0,
                           Id = source.Id,
                           ImageUrl = baseUrl + source.ImageUrl,
                           OrganisationId = source.Organisation.Id,
                           OrganisationName = source.Organisation.Name,
                           StatusValue = source.Status.Value,
                           StatusMessage = source.Status.Message,
                           PollStatus = source.Polling.Status,
                           Title = source.Title,
                           Type = source.Type
                       };
        }

        /// <summary>
        /// Null gives an empty ContentTypeDto, so callers can read Id and Name without their own
        /// null checks.
        /// </summary>
        public static ContentTypeDto MapToDto(this ContentType source)
        {
            if (source == null)
            {
                return new ContentTypeDto();
            }
            return new ContentTypeDto
                       {
                           Id = source.Id,
                           Name = source.Name
                       };
        }

        /// <summary>
        /// Any non-null Location counts as having a location, even when its coordinates are null.
        /// For example, Latitude 51.5 with a null Longitude gives Latitude 51.5, Longitude 0 and
        /// HasLocation true.
        /// </summary>
        public static LocationDto MapToDto(this Location source)
        {
            if (source == null)
            {
                return new LocationDto();
            }

            var dto = new LocationDto
                          {
                              Description = source.Description,
                              Latitude = source.Latitude.HasValue ? source.Latitude.Value : 0,
                              Longitude = source.Longitude.HasValue ? source.Longitude.Value : 0,
                              HasLocation = true,
                              Distance = source.Distance.HasValue ? source.Distance.Value : decimal.Zero,
                              HasDistance = source.Distance.HasValue
                          };

            return dto;
        }

        /// <summary>
        /// Id is the organisation's id, not the history entry's. Organisation is dereferenced
        /// without a check.
        /// </summary>
        public static MembershipHistoryListItemDto MapToDto(this MembershipHistoryListItem source, string baseUrl)
        {
            if (source == null)
            {
                return new MembershipHistoryListItemDto();
            }
            return new MembershipHistoryListItemDto
                       {
                           Id = source.Organisation.Id,
                           OrganisationName = source.Organisation.Name,
                           GroupName = source.Group,
                           EffectiveDate = source.EffectiveDate,
                           ExpiryDate = source.ExpiryDate,
                           Status = source.Status
                       };
        }

        /// <summary>
        /// Flattens a transaction into one row per item. The shop name and transaction date are
        /// repeated on each row; for example, a transaction with two items gives two rows with the
        /// same Shop and PurchaseDate.
        /// </summary>
        public static IEnumerable<PurchaseListItemDto> MapToDto(this Transaction source, string baseUrl)
        {
            if (source == null)
            {
                return Enumerable.Empty<PurchaseListItemDto>();
            }

            var dtos = new List<PurchaseListItemDto>();

            // Items is iterated without a null check, so a null Items list throws. Each row's Id
            // is the product id, so two items for the same product give rows with the same Id.
            foreach (var item in source.Items)
            {
                var dto = new PurchaseListItemDto
                              {
                                  Id = item.Product.Id,
                                  Qty = item.Qty,
                                  Description = item.Product.Name,
                                  ItemPrice = item.Product.UnitPrice,
                                  LineTotal = item.LineTotal,
                                  Shop = source.ShopName,
                                  PurchaseDate = source.TransactionDate
                              };

                dtos.Add(dto);
            }

            // The rows are built in full before returning, so the result is a finished list rather
            // than a deferred query.
            return dtos;

        }
    }
}
