public struct Quad
{
    public Quad(string first, string second, string third, string fourth)
    {
        this.FirstPart = first;
        this.SecondPart = second;
        this.ThirdPart = third;
        this.FourthPart = fourth;
    }

    public string FirstPart;

    public string SecondPart;

    public string ThirdPart;

    public string FourthPart;
}
