/*
 * The field names of the profile editor: EditUserProfileView binds each entry to the page model's
 * "<Name>EntryText" property.
 */
namespace JalnoVel.PageModels.UserProfilePageModels
{
    public interface IPersonalPageDataModel
    {
        string Name { get; }
        string Surname { get; }
        string Email { get; }
        string PhoneNumber { get; }
    }

    public interface IResidencePageModel
    {
        string Address { get; }
        string ZipCode { get; }
        string City { get; }
    }
}
