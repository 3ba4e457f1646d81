/*
 * Contract for election data: listing elections with optional query parameters, loading one by id,
 * accepting its terms, and fetching a post's ballot. It also covers reading and posting the
 * member's profile, reading a candidate manifesto, and submitting a vote card for a post.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    public interface IElectionModel : IModelBase
    {
        Task<IEnumerable<ContentListItem>> Elections(Dictionary<string, string> parameters = null, bool forceRefresh = false);

        Task<ElectionItem> ElectionItem(int id, bool forceRefresh = false);

        Task<string> AcceptElectionTerms(int id);

        Task<ElectionBallot> GetElectionBallot(int id, int postId, bool isBallot);

        Task<ElectionProfile> GetElectionProfile(int id);

        Task<string> PostElectionProfile(int id, SelfDefinition[] definitions);

        Task<ElectionCandidateManifesto> GetElectionCandidateManifesto(int id);

        Task<ElectionBallotResponse> VoteForElectionPost(int ballotId, int postId, ElectionVoteCard ballot);
    }
}
