// Stand-in for SimpleJSON (an asset-store script): its callers only import the namespace.
namespace SimpleJSON
{
}
