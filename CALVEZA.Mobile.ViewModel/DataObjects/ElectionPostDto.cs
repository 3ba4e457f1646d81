/*
 * Plain data for one post in an election. Here Candidates and Places are counts, not lists; it
 * also holds a voter status with its description and a nullable VoteDate.
 */
using System;
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ElectionPostDto
    {
        public int Candidates { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public int Places { get; set; }
        public VoterStatusType Status { get; set; }
        public string StatusDescription { get; set; }
        public string Title { get; set; }
        public DateTime? VoteDate { get; set; }
    }
}
