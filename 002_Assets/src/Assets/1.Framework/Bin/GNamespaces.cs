// namespaces of the framework that some scripts import (using GBVR; using GExtensions; using Utility;)
// nothing of them is used here: each holds a placeholder type so that the namespace exists
namespace GBVR
{
	internal static class GBVRNamespace
	{
	}
}

namespace GExtensions
{
	internal static class GExtensionsNamespace
	{
	}
}

namespace Utility
{
	internal static class UtilityNamespace
	{
	}
}
