/// <summary>
/// Mutable holder of a person's name, email, phone, company, address and website strings.
/// </summary>
internal sealed class ContactDetails
{
    public string FirstName;
    public string LastName;
    public string Email;
    public string Phone;
    public string Company;
    public string Address;
    public string Website;
}
