/// <summary>
/// Reply codes per request, as the callers compare them with the code RespondChecker.Validate
/// hands over: 1 is success everywhere.
/// </summary>
public partial class API {
	public static partial class RespondCode {
		public enum Source {
			COMPLETE = 1,
		}

		public enum QuestionnaireRespond { SUCCESS = 1 }
		public enum RechallengeRecordRespond { SUCCESS = 1 }
		public enum DailyCheckinRespond { SUCCESS = 1 }
		public enum DailyCheckinV13Respond { SUCCESS = 1 }
		public enum CheckinRedeemRespond { SUCCESS = 1 }
		public enum FloorCloseUnlimitedLoopRespond { SUCCESS = 1 }
		public enum EventStageScoreGetRespond { SUCCESS = 1 }
		public enum UserRewardSelectRespond { SUCCESS = 1 }

		/// <summary>
		/// BUMBER_ADDED: the claim was refused (the caller's onFail); a code RespondChecker passes on.
		/// </summary>
		public enum UserRewardClaimAllRespond {
			SUCCESS = 1,
			BUMBER_ADDED = 12,
		}

		public enum UpdateUrgentFloorGroup { SUCCESS = 1 }
		public enum UnlimitedShareRespond { SUCCESS = 1 }
		public enum GuildStagePurchaseListRespond { SUCCESS = 1 }
		public enum GuildStagePurchaseRespond { SUCCESS = 1 }
		public enum GuildRentHelperPurchaseRespond { SUCCESS = 1 }
		public enum StagePurchaseListRespond { SUCCESS = 1 }
		public enum StagePurchaseRespond { SUCCESS = 1 }
		public enum ArenaLoginRespond { SUCCESS = 1 }
		public enum ArenaHelpersRespond { SUCCESS = 1 }
		public enum ArenaFloorListRespond { SUCCESS = 1 }
		public enum ArenaFloorDetailsRespond { SUCCESS = 1 }
	}
}
