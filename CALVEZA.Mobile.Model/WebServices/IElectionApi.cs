/*
 * Declares Refit endpoints for elections: listing them, accepting an election's terms, reading a
 * post's ballot and candidates, submitting a vote card, and reading or posting a profile and
 * manifesto; no interface-wide Accept header is set.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;
using Refit;

namespace CALVEZA.Mobile.Model.WebServices
{
	public interface IElectionApi
	{
		[Get("/voting/items?{dynamicParams}")]
		Task<IEnumerable<ContentListItem>> GetElections(string dynamicParams);

		[Get("/voting/election/{id}/posts")]
		Task<ElectionItem> GetElectionItem(int id);

		/// <summary>
		/// Sends no body; only the route id identifies the election.
		/// </summary>
		[Post("/voting/election/{id}/terms")]
		Task<HttpResponseMessage> AcceptTerms(int id);

		[Get("/voting/election/{id}/{postId}/ballot")]
		Task<ElectionBallot> GetElectionBallot(int id, int postId);

		/// <summary>
		/// Both id and postId fill the route, and the vote card goes as the JSON body.
		/// </summary>
		[Post("/voting/election/{id}/{postId}/ballot")]
		Task<ElectionBallotResponse> VoteForElectionPost(int id, int postId, [Body(BodySerializationMethod.Json)] ElectionVoteCard voteCard);

		[Get("/voting/election/{id}/{postId}/candidates")]
		Task<ElectionBallot> GetElectionCandidates(int id, int postId);

		[Get("/voting/election/{id}/profile")]
		Task<ElectionProfile> GetElectionProfile(int id);

		[Get("/voting/election/{id}/manifesto")]
		Task<ElectionCandidateManifesto> GetElectionCandidateManifesto(int id);

		[Post("/voting/election/{id}/profile")]
		Task<HttpResponseMessage> PostElectionProfile(int id, [Body(BodySerializationMethod.Json)] ElectionProfile profile);
	}
}
