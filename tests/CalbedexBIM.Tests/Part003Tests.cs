namespace CalbedexBIM.Tests
{
    // Part 003's jobs run through their built twins, and are tested there: the session provider
    // (StartTests, JobTests), logout's availability (JobTests), the building model check
    // (Part002aTests), the comment location builder and the queued viewpoint event (Part002bTests),
    // the add-in's settings (Part006Tests). 003's own ExternalEventHosts (RequestHandler<T0>,
    // BoxCommentLocationBuilder) is built, but nothing creates it: its tests went with that.
    public class Part003Tests
    {
    }
}
