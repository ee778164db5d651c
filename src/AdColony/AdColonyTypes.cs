namespace AdColony {
  /// The screen orientation when displaying full screen ads
  public enum AdOrientationType
	{
		/// <summary>
		/// Explicit numbers keep each value fixed even if members are reordered.
		/// </summary>
		AdColonyOrientationPortrait = 0,
		AdColonyOrientationLandscape = 1,
		AdColonyOrientationAll = 2
	}

  /// Choose what type of ad zone you'd like to retrieve. Interstitial zones are
  /// full screen ext overlays that the user must engage with to remove. Banner
  /// zones are banner style overlays that animate in and out from an edge of the
  /// screen. Banner zones are also closeable by the user.
  public enum AdZoneType
	{
		AdColonyZoneTypeInterstitial = 0,
		/// <summary>
		/// Banner and Native take implicit values 1 and 2 after Interstitial's 0.
		/// </summary>
		AdColonyZoneTypeBanner,
		AdColonyZoneTypeNative,
	}

  /// If the ad is displayed, this corresponds to how the user chooses to engage
  /// with it. This can be used to show an award to the user, or to reward the
  /// user for engaging with the ad
  public enum AdsIAPEngagementType
	{
		/// End card means the user has watched the ad through to the end, then chose
        /// to view the product
		AdColonyIAPEngagementEndCard = 0,
		/// Overlay means the user opted out of seeing the ad through to the end and chose
        /// to view the product before the end of the video
		AdColonyIAPEngagementOverlay = 1
	}
	
	/// <summary>
	/// Unknown is 0 in each metadata enum, so an unset value reads as Unknown.
	/// </summary>
	public enum AdMetadataGenderType
	{
		Unknown = 0,
		Male = 1,
		Female = 2
	}
	
	public enum AdMetadataMaritalStatusType
	{
		Unknown = 0,
		Single = 1,
		Married = 2
	}
	
	public enum AdMetadataEducationLevelType
	{
		/// <summary>
		/// Values rise with education level, from 1 to 7.
		/// </summary>
		Unknown = 0,
		GradeSchool = 1,
		SomeHighSchool = 2,
		HighSchool =  3,
		SomeCollege = 4,
		AssociateDegree =  5,
		BachelorDegree = 6,
		GraduateDegree = 7
	}
}
