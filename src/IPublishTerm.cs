/*
 * Publish and user-created windows; each bound is a nullable DateTime, so either end may be
 * absent.
 */
using System;

public interface IPublishTerm
{
	DateTime? PublishFrom { get; }
	DateTime? PublishTo { get; }
	DateTime? UserCreatedFrom { get; }
	DateTime? UserCreatedTo { get; }
}
