// The dice lottery's activity and lottery result, as BobingUIManager reads them from the backend.
public struct ActivityInfo
{
    public int activityID;
    public int AwardCnt;
    public int companyID;
    public string startTime;
    public string endTime;
    public string remark;
    public string companyName;
    public string telephoneNum;
    public string address;
}

public struct BoBingLottery
{
    public string PrizeType;
    public string msg;
    public string PrizeName;
    public string lotteryResultID;
    public string awareName;
    public string BoBingNum;
    public string UserPhoneNum;
}
