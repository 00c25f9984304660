// The studio's shared library, imported by a few panels (ContinuePanel, ConfigTabPanel,
// CompensationGuidePanel, CompensationPanel). Nothing of it is named in the scripts; the types
// they use from around it are the game's own, so the namespace is empty.
namespace OmnibusLibrary
{
}
